/*
 * At Start, builds a text file of one comma-separated line per item in the IAP group named
 * groupName, skipping the "restore" entry. Each line gives the item id, fixed status fields, a
 * title and description, and a price. The price converts realPrice from dollars at kursUSDNOK into
 * millionths. The result is logged and written to IAP-Export.txt in Application.dataPath,
 * replacing any earlier file.
 */
using System;
using System.Collections.Generic;
using UnityScript.Lang;
using UnityEngine;
using Boo.Lang.Runtime;

[Serializable]
public class IAPExporter : MonoBehaviour
{
	public IAPExporter()
	{
		groupName = "IAP";
		kursUSDNOK = 8;
	}
	
	public virtual void Start()
	{
		export();
	}
	
	public virtual void export()
	{
		string output = string.Empty;
		List<IAPGroup> iaps = IAPManager.GetIAPs();
		for (int i = 0; i < iaps.Count; ++i)
		{
			IAPGroup iap = iaps[i];
			if (iap.name == groupName)
			{
				for (int k = 0; k < iap.items.Count; ++k)
				{
					IAPObject item = iap.items[k];
					if (item.id != "restore")
					{
						// Price in NOK millionths: with a realPrice of "1.99" and rate 8,
						// 1.99*8*1000000 = 15920000.
						float priceUSD = UnityBuiltins.parseFloat(item.realPrice);
						int costNOK = Mathf.RoundToInt(priceUSD * kursUSDNOK * 1000000);
						// Each line holds the id, the fields published, managed_by_android and
						// false, then "en_US;title;Get title", then true and the price in
						// millionths.
						output = output + item.id + ",published,managed_by_android,false,en_US;" + item.title + ";Get " + item.title + ",true," + costNOK;
						// A newline is added after every item except the group's last one.
						if (k < iap.items.Count - 1)
						{
							output = output + "\n";
						}
					}
				}
			}
		}
		Debug.Log("IAP ids: " + output);
		System.IO.File.WriteAllText(Application.dataPath + "/IAP-Export.txt", output);
	}
	
	public virtual void Main()
	{
	}
	
	public string groupName;
	
	public int kursUSDNOK;
}

using System;

/// <summary>
/// Hands each purchase the store reports as successful to the handler of that product: the piggy
/// bank to the coin handler, every other product (a character) to the character handler.
/// </summary>
[Serializable]
public class PurchaseListener : UnityEngine.MonoBehaviour
{
	public UnityEngine.GameObject coinHandler;
	public UnityEngine.GameObject characterHandler;

	public virtual void OnEnable()
	{
		IAPManager.purchaseSucceededEvent += purchaseSucceeded;
	}

	public virtual void OnDisable()
	{
		IAPManager.purchaseSucceededEvent -= purchaseSucceeded;
	}

	public virtual void purchaseSucceeded(string id)
	{
		if (id == GameFunctions.bundleId + ".piggybank")
		{
			coinHandler.SendMessage("piggyBankPurchased", id);
		}
		else
		{
			characterHandler.SendMessage("chacracterPurchased", id);
		}
	}
}

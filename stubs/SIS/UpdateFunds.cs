// Stand-in for Simple IAP System's UpdateFunds UI script (stubs/SIS): shows a currency's funds on the UILabel beside it.
using System;
using UnityEngine;

public class UpdateFunds : MonoBehaviour
{
    public int curValue;
    public string currency = "Coins";

    // Message sent by the game; shows the current funds at once.
    public void UpdateValue(string s)
    {
        curValue = SIS.DBManager.GetFunds(currency);
        UILabel label = GetComponent<UILabel>();
        if (label != null)
            label.text = curValue.ToString();
    }
}

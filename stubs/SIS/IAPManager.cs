// Stand-in for Simple IAP System's IAPManager and catalog types (stubs/SIS); the store always answers unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum IAPType
{
    Consumable = 0,
    _consumable = 0,
    Nonconsumable = 1,
    _nonconsumable = 1
}

[Serializable]
public class IAPGroup
{
    public string name;
    public List<IAPObject> items = new List<IAPObject>();
}

[Serializable]
public class IAPObject
{
    public string id;
    public IAPType type;
    public string title;
    public string realPrice;
    public bool free;
}

public class IAPManager : MonoBehaviour
{
    // The catalog the scene fills in.
    public List<IAPGroup> IAPs = new List<IAPGroup>();

    // Only a test sets this; then purchases (not restores) answer paid.
    public static bool testAnswersPaid;

    public static event Action<string> purchaseSucceededEvent;

    private static IAPManager instance;

    public void Awake()
    {
        instance = this;
    }

    public static List<IAPGroup> GetIAPs()
    {
        if (instance == null || instance.IAPs == null)
            return new List<IAPGroup>();
        return instance.IAPs;
    }

    // Exact id first; else an id without the bundle prefix finds the item whose id ends with "." + id.
    public static IAPObject GetIAPObject(string id)
    {
        if (id == null)
            return null;
        IAPObject bySuffix = null;
        foreach (IAPGroup group in GetIAPs())
        {
            if (group == null || group.items == null)
                continue;
            foreach (IAPObject item in group.items)
            {
                if (item == null || item.id == null)
                    continue;
                if (item.id == id)
                    return item;
                if (bySuffix == null && item.id.EndsWith("." + id, StringComparison.Ordinal))
                    bySuffix = item;
            }
        }
        return bySuffix;
    }

    public static void PurchaseConsumableProduct(string id)
    {
        Purchase(id);
    }

    public static void PurchaseNonconsumableProduct(string id)
    {
        Purchase(id);
    }

    private static void Purchase(string id)
    {
        // A restore never raises purchaseSucceededEvent in this stub, so PurchaseListener gets no
        // earlier purchase, whereas the real plug-in asks the store to restore products already
        // bought.
        if (id == "restore")
        {
            Debug.Log("Store: restore of purchases not completed (nothing restored)");
            return;
        }
        if (!testAnswersPaid)
        {
            Debug.Log("Store: purchase of " + id + " not completed (unpaid)");
            return;
        }
        Debug.Log("Store: purchase of " + id + " paid");
        if (purchaseSucceededEvent != null)
            purchaseSucceededEvent(id);
    }

    internal static void ResetState()
    {
        testAnswersPaid = false;
        purchaseSucceededEvent = null;
        instance = null;
    }
}

// Stand-in for Simple IAP System's ShopManager (stubs/SIS): gives a catalog item's price text.
using System;

namespace SIS
{
    public class IAPPriceText
    {
        public string text;
    }

    public class IAPItem
    {
        public IAPPriceText[] price;
    }

    public static class ShopManager
    {
        // Null for an id that is not in the catalog.
        public static IAPItem GetIAPItem(string id)
        {
            IAPObject obj = IAPManager.GetIAPObject(id);
            if (obj == null)
                return null;
            return new IAPItem { price = new[] { new IAPPriceText { text = obj.realPrice } } };
        }
    }
}

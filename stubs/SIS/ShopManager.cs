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
        public string productId;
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
            return new IAPItem { productId = obj.id, price = new[] { new IAPPriceText { text = obj.realPrice } } };
        }
    }
}

// Stand-in for Unity IAP (UnityEngine.Purchasing): products with their store data, and a store that answers every purchase unpaid unless a test has approved the next one.
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;

namespace UnityEngine.Purchasing
{
    public enum ProductType
    {
        Consumable,
        NonConsumable,
        Subscription
    }

    public class ProductDefinition
    {
        public string id;
        public ProductType type;
    }

    public class ProductMetadata
    {
        public string isoCurrencyCode;
        public decimal localizedPrice;
    }

    public class Product
    {
        public ProductDefinition definition = new ProductDefinition();

        // The store's price and currency code; none for a product the store doesn't sell.
        public ProductMetadata metadata => StandInStore.catalogue.TryGetValue(definition.id, out ProductMetadata data) ? data : new ProductMetadata();
    }

    public static class StandInStore
    {
        // The products the store sells, with their prices (store.json next to this file).
        internal static readonly Dictionary<string, ProductMetadata> catalogue = JsonConvert.DeserializeObject<Dictionary<string, ProductMetadata>>(
            new StreamReader(typeof(StandInStore).Assembly.GetManifestResourceStream("store.json")).ReadToEnd());

        // Set only by a test's own call: the next purchase is paid.
        public static bool approveNextPurchase;

        // Answers one purchase: paid only when a test approved it, which this purchase uses up.
        public static bool Purchase(Product product)
        {
            bool paid = approveNextPurchase;
            approveNextPurchase = false;
            Debug.Log("StandInStore.Purchase " + product.definition.id + (paid ? ": paid" : ": unpaid"));
            return paid;
        }
    }
}

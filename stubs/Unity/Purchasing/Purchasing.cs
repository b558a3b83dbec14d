// Stand-in for Unity IAP (UnityEngine.Purchasing): products with their store data, and a store that answers every purchase unpaid unless a test has approved the next one.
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
        public ProductMetadata metadata = new ProductMetadata();
    }

    public static class StandInStore
    {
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

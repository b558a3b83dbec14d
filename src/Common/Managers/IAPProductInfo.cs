/*
 * A product's store ID and type, registered for purchase.
 */
using UnityEngine.Purchasing;

namespace Common.Managers
{
    public class IAPProductInfo
    {
        public string ID;
        public ProductType TYPE;
    }
}

using UnityEngine.Purchasing;

namespace Common.Managers.IAP
{
    /// <summary>
    /// Given to a purchase's success callback.
    /// </summary>
    public class Response
    {
        public readonly Product product;

        public Response(Product product)
        {
            this.product = product;
        }
    }
}

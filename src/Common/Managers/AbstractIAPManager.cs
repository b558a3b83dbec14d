/*
 * Base for purchase managers: a subclass passes a bought Product to RaisePurchaseSuccesful, which
 * wraps it in a ProductEvent for any handlers subscribed to onPurchaseSuccesful. With no handlers
 * subscribed, nothing happens.
 */
using System;
using UnityEngine.Purchasing;

namespace Common.Managers
{
    public abstract class AbstractIAPManager : Manager
    {
        public class ProductEvent
        {
            public Product product;
        }

        public class InitializationEvent
        {
        }

        public event EventHandler<ProductEvent> onPurchaseSuccesful;

        protected void RaisePurchaseSuccesful(Product product)
        {
            if (onPurchaseSuccesful != null)
            {
                onPurchaseSuccesful(this, new ProductEvent { product = product });
            }
        }
    }
}

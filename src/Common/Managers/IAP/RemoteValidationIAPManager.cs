using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Common.Managers.IAP
{
    /// <summary>
    /// In-app purchases. StartInitCoroutine registers the products of additionalData and then
    /// raises onInitialization. A purchase succeeds only when the store is paid; then
    /// onPurchaseSuccesful is raised before the buyer's success callback.
    /// </summary>
    public class RemoteValidationIAPManager : AbstractIAPManager
    {
        public List<IAPProductInfo> additionalData = new List<IAPProductInfo>();

        /// <summary>
        /// The registered products, in the order of additionalData.
        /// </summary>
        public List<IAPProductInfo> productsList = new List<IAPProductInfo>();

        public event EventHandler<InitializationEvent> onInitialization;

        readonly Dictionary<string, Product> products = new Dictionary<string, Product>();
        string iapGameId;
        bool initialized;

        public void SetIapGameId(string gameId)
        {
            iapGameId = gameId;
        }

        public void StartInitCoroutine()
        {
            StartCoroutine(InitCoroutine());
        }

        /// <summary>
        /// Waits a frame, so products added in the same frame are registered too.
        /// </summary>
        IEnumerator InitCoroutine()
        {
            yield return null;
            RegisterProducts();
            initialized = true;
            if (onInitialization != null)
            {
                onInitialization(this, new InitializationEvent());
            }
        }

        void RegisterProducts()
        {
            productsList = new List<IAPProductInfo>();
            foreach (IAPProductInfo info in additionalData)
            {
                if (!products.ContainsKey(info.ID))
                {
                    Product product = new Product();
                    product.definition.id = info.ID;
                    product.definition.type = info.TYPE;
                    products[info.ID] = product;
                }
                if (productsList.Find(p => p.ID == info.ID) == null)
                {
                    productsList.Add(info);
                }
            }
            Debug.LogFormat("IAP: {0} products registered for '{1}'", productsList.Count, iapGameId);
        }

        public bool IsInitialized()
        {
            return initialized;
        }

        /// <summary>
        /// The price with its currency code; empty while the store has given no price.
        /// </summary>
        public string GetProductPrice(string productId)
        {
            Product product;
            if (!products.TryGetValue(productId, out product) || string.IsNullOrEmpty(product.metadata.isoCurrencyCode))
            {
                return string.Empty;
            }
            return string.Format("{0:0.00} {1}", product.metadata.localizedPrice, product.metadata.isoCurrencyCode);
        }

        public IAPProductInfo GetProductInfo(string productId)
        {
            return productsList.Find(p => p.ID == productId);
        }

        public void Buy(IAPProductInfo productInfo, Action<Response> onSuccess, Action<string> onError)
        {
            Product product;
            if (!initialized || productInfo == null || !products.TryGetValue(productInfo.ID, out product))
            {
                onError("IAP: product not available");
                return;
            }
            if (!StandInStore.Purchase(product))
            {
                onError("IAP: purchase of " + productInfo.ID + " was not paid");
                return;
            }
            RaisePurchaseSuccesful(product);
            onSuccess(new Response(product));
        }

        /// <summary>
        /// Registers the products of additionalData again.
        /// </summary>
        public void RefreshCurrentProducts(Action onSuccess, Action<string> onError)
        {
            RegisterProducts();
            onSuccess();
        }
    }
}

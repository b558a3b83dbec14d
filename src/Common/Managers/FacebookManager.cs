using UnityEngine;

namespace Common.Managers
{
    public class FacebookManager : Manager
    {
        public bool logIAP;

        /// <summary>
        /// With logIAP set, every successful purchase from then on is logged.
        /// </summary>
        public void LogIAP()
        {
            if (!logIAP || !Contains<AbstractIAPManager>())
            {
                return;
            }
            Get<AbstractIAPManager>().onPurchaseSuccesful += (sender, e) =>
                Debug.LogFormat("Facebook: purchase {0} {1}", e.product.metadata.localizedPrice, e.product.metadata.isoCurrencyCode);
        }
    }
}

using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States;
using UniRx;

namespace States
{
    /// <summary>
    /// onClose runs after the shop has closed, e.g. to retry the purchase that sent the player here.
    /// </summary>
    public class ShopStartParam : StartParameter
    {
        public Action onClose;

        public ShopStartParam(Action onClose)
        {
            this.onClose = onClose;
        }
    }

    /// <summary>
    /// Sells the diamond packs and bundles of the model.
    /// </summary>
    public class Shop : HomeDesignState<ShopConnector>
    {
        private ShopStartParam param;

        public override void StartState(StartParameter startParameter)
        {
            param = startParameter as ShopStartParam;
            base.StartState(startParameter);
            IAPModel iap = Manager.Get<ModelManager>().iap;
            connector.Init(GetHCPackages(iap), GetBundles(iap), Close);
        }

        protected virtual List<IAPModel.Package> GetHCPackages(IAPModel iap)
        {
            return iap.listOfHCPackages;
        }

        protected virtual List<IAPModel.Package> GetBundles(IAPModel iap)
        {
            return iap.listOfBundles;
        }

        /// <summary>
        /// Pops 0.5 s after the Hide trigger, then calls the parameter's onClose.
        /// </summary>
        private void Close()
        {
            connector.GetComponent<UnityEngine.Animator>().SetTrigger("Hide");
            Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(l =>
            {
                Manager.Get<StateMachineManager>().PopState();
                if (param != null && param.onClose != null)
                {
                    param.onClose();
                }
            }).AddTo(this);
        }
    }

    /// <summary>
    /// The shop with only the packs and bundles marked for the small store.
    /// </summary>
    public class SmallShop : Shop
    {
        protected override List<IAPModel.Package> GetHCPackages(IAPModel iap)
        {
            return iap.listSmallShopHC;
        }

        protected override List<IAPModel.Package> GetBundles(IAPModel iap)
        {
            return iap.listSmallShopBundle;
        }
    }
}

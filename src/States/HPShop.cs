/*
 * An energy shop state that starts and initializes its connector and does nothing more.
 */
namespace States {
    public class HPShop : HomeDesignState<HPShopConnector> {
        ShopStartParam actionsParam;

        public override void StartState(Common.Managers.States.StartParameter startParameter) {
            base.StartState(startParameter);
            connector.Init();
        }
    }	
}

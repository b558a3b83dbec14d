/*
 * Opens the chest popup. OpenChestParam carries the chest data and its object, and StartState
 * casts the start parameter to it and passes both to the connector's Init.
 */
using Common.Managers;
using Common.Managers.States;

namespace States
{
    public class OpenChestParam : StartParameter
    {
        public Chest data;
        public ChestObject chestObject;
        public OpenChestParam(Chest data, ChestObject chestObject)
        {
            this.data = data;
            this.chestObject = chestObject;
        }
    }

    public class ChestPopup : HomeDesignState<ChestPopupConnector>
    {
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            OpenChestParam param = startParameter as OpenChestParam;
            connector.Init(param.data, param.chestObject);
        }
    }
}

/*
 * Binds the panel's first two chest tiles, inactive ones included, to the level chest and the
 * booster chest in that order.
 */
using Common.Managers;
using UnityEngine;

public class ChestPanel : MonoBehaviour
{
    public void Init()
    {
        ChestObject[] chestObjects = GetComponentsInChildren<ChestObject>(true);
        
        chestObjects[0].Init(Manager.Get<ChestManager>().levelChest);
        
        chestObjects[1].Init(Manager.Get<ChestManager>().boosterChest);
    }

    public void CreateActiveChest()
    {
        
    }
}

/*
 * Gives the starting count of each passive booster from remote settings, defaulting to 3.
 */
using Common.Managers;
using Common.Model;
using UnityEngine;

public class PassiveBoostersModel : ModelModule
{
    string keyPassiveBooster = "passive.boosters";

    public int GetCount(string name) {
        // For "Shield" the key is "passive.boosters.Shield"; the value must parse as an integer.
        return int.Parse(settings.GetString(string.Format("{0}.{1}", keyPassiveBooster, name), "3"));
    }
    
    public override void FillModelDescription(ModelDescription descriptions)
    {
    }

    public override void OnModelDownloaded()
    {
    }
}

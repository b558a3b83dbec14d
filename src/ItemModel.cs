/*
 * Supplies item prices from remote settings, with a per-level, per-item key and a shared default.
 */
using Common.Managers;
using Common.Model;
using UnityEngine;

public class ItemModel : ModelModule
{
    string keyItemDefault => "item.default";
    /// <summary>
    /// Falls back to "199" when the default key is absent, although FillModelDescription registers
    /// 200 for it.
    /// </summary>
    public string itemDefault => settings.GetString(keyItemDefault, "199");

    public int GetCostOfItem(string levelName, string itemName)
    {
        int val;
        // For level "L1" and item "Sofa" the key is "L1.Sofa.price"; a missing key uses the
        // default, and a non-numeric value falls through to parsing the default.
        if (int.TryParse(settings.GetString(string.Format("{0}.{1}.price", levelName, itemName), itemDefault), out val))
        {
            return val;
        }
        return int.Parse(itemDefault);
    }

    public override void FillModelDescription(ModelDescription descriptions)
    {
        descriptions.AddDescription(keyItemDefault, 200);
    }

    public override void OnModelDownloaded()
    {
    }
}

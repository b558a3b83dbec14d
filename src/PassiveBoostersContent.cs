/*
 * Fills the passive-booster picker: Init clears the selection list, sets the translated header,
 * and instantiates one PassiveBoosterCounter from the prefab under goalParent for each booster,
 * passing on the level and both callbacks.
 */
using Common.Managers;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class PassiveBoostersContent : MonoBehaviour
{
    public TextMeshProUGUI collectText;
    public GameObject goalParent;
    public GameObject prefab;
    private List<PassiveBoosterCounter> passiveBoosterCounters;
    private List<IBooster> boostersSelected = new List<IBooster>();

    public void Init(int level, List<IBooster> boosters, System.Action<IBooster> onBoosterSelected, System.Action<IBooster> onBoosterRemoved)
    {
        boostersSelected.Clear();
        if (collectText != null)
        {
            collectText.SetText(Manager.Get<TranslationsManager>().GetText("shop.passive.bosters.select", "Passive Boosters"));
        }
        passiveBoosterCounters = new List<PassiveBoosterCounter>(boosters.Count);
        foreach (var booster in boosters)
        {
            // The prefab must carry a PassiveBoosterCounter component, or the Init call that
            // follows throws.
            var counter = Instantiate(prefab, goalParent.transform).GetComponent<PassiveBoosterCounter>();
            counter.Init(level, booster, onBoosterSelected, onBoosterRemoved);
        }
    }
}

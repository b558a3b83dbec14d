/*
 * Turns random field cells into bombs, one per use count: simple chips are targeted first, and
 * slots holding blocks only once those run out. For each target it spawns particles and flies an
 * effect to the slot. When the effect arrives, it destroys the slot's content and adds a bomb
 * chosen by weight. After the loop it waits for the particles to finish, advances the session's
 * matchDate and clears the booster mode.
 */
using Events;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Yurowm.GameCore;

class TransmogrifyBooster : IMultipleUseBooster {

    public GameObject showParticles;
    [ContentSelector]
    public CollectionEffect nodeEffect;

    [ContentSelector(typeof(IBomb))]
    public List<IChip> bombTypes = new List<IChip>();
    public List<float> bombWeight = new List<float>();

    /// <summary>
    /// Holds only the most recently created particles instance, because each CreateParticles call
    /// overwrites it.
    /// </summary>
    GameObject showParticlesInst;

    public override string FirstMessage() {
        return LocalizationAssistant.main[FirstMessageLocalizedKey()];
    }

    void CreateParticles(Slot target) {
        showParticlesInst = Instantiate(showParticles, target.transform.position, Quaternion.identity);
        UtilScript.EndEmitAndDestroy(showParticlesInst, 2, 0);
    }
  
    public override IEnumerator Run() {
        var targets = Slot.GetInteractiveSlots();
        targets = targets.Where(x => x.GetCurrentContent() is SimpleChip).ToList();
        
        for (int i = 0; i < GetCount(); i++) {
            if (targets.Count < 1)
                targets = Slot.GetInteractiveSlots().Where(x => x.GetCurrentContent() is IBlock).ToList();
            if (targets.Count < 1)
                break;
            // Removing the slot from the list stops it being picked twice from the same list.
            Slot targetSlot = targets.GetAndRemoveRandomItem();

            CreateParticles(targetSlot);

            var color = targetSlot.color;
            var effect = Content.Emit<CollectionEffect>(nodeEffect);
            effect.transform.position = targetSlot.transform.position;
            effect.SetTarget(targetSlot.transform);
	        // The weighted index selects from bombTypes, so bombWeight entries match bombTypes by
	        // position.
	        var bomb = bombTypes[RandomWeights.GetWeightedRandom(bombWeight)];
            effect.SetItem(bomb, targetSlot.color);
            effect.onReach = () => {
                targetSlot.GetCurrentContent().DestroyHard();
                MonoBehaviourAssistant<FieldAssistant>.main.Add(bomb, targetSlot);
            };
            effect.Play();
            
            yield return new WaitForSeconds(0.1f);
        }

        // Waits only on the last particles instance, checking once per second until it is
        // destroyed.
        while (showParticlesInst != null)
            yield return new WaitForSeconds(1f);
        
        SessionInfo.current.rule.matchDate++;
        MonoBehaviourAssistant<BoosterAssistant>.main.boosterMode = null;
    }
}

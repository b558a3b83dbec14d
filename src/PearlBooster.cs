/*
 * Single-use booster that can be combined only with chain-match or click-match level rules.
 * Running it builds a chip provider limited to the Pearl prefab. It waits on the booster assistant
 * while that provider adds eight chips, then registers the same provider with the current session
 * as a reaction.
 */
using System.Collections;
using System.Collections.Generic;
using Yurowm.GameCore;

class PearlBooster : ISingleUseBooster, ILevelRuleExclusive {

    public override string FirstMessage() {
        return MonoBehaviourAssistant<LocalizationAssistant>.main[FirstMessageLocalizedKey()];
    }

    public bool IsCompatibleWith(LevelRule rule) {
        return rule is MatchChainRule || rule is MatchClickRule;
    }

    public override IEnumerator Run() {
        ChipsProvider provider = new ChipsProvider(
            (IntRange) 5,
            new IntRange(2, 3),
            new IChip[] { Content.GetPrefab<Pearl>() }
        );
        // The reaction is registered only after these eight chips are fully added, because yield
        // return waits for the coroutine to finish.
        yield return MonoBehaviourAssistant<BoosterAssistant>.main.StartCoroutine(provider.AddChips(8));
        
        SessionInfo.current.AddReaction(
            provider
        );
    }
}

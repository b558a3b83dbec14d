/*
 * An AI player for sessions run by MatchThreeSwapRule. It loops forever, waiting until the rule
 * reaches Wait mode. It then scores each available swap against the goals not yet complete and
 * plays the best one, or asks for a shuffle when none is found. It pauses one second between
 * turns.
 */
using UnityEngine;
using System.Collections;
using Yurowm.GameCore;
using System;
using System.Linq;

public class MatchThreeSwapAIPlayer : AIPlayer
{
    public override bool IsSuitableFor(SessionInfo session)
    {
        return session.rule is MatchThreeSwapRule;
    }

    public override IEnumerator Work(SessionInfo session)
    {
        var rule = session.rule as MatchThreeSwapRule;
        
        
        // For each incomplete goal, every move's potential grows by that goal's assessment summed
        // over the slots in its solution. For example, two goals each rating three slots at 1 add
        // 6 to the existing potential.
        Func<System.Collections.Generic.List<MatchThreeSwapRule.Move>, MatchThreeSwapRule.Move> selector = moves => {
            foreach (var goal in SessionInfo.current.GetGoals()) {
                if (goal.IsComplete()) continue;
                foreach(var move in moves)
                    move.solution.potential += move.solution.contents.Sum(c => goal.GetAssess(c.slot));
            }
            return moves.GetMax(m => m.solution.potential);
        };
        while(true) {
            while (rule.GetMode() != PlayingMode.Wait)
                yield return 0;
            var move = selector(rule.FindMoves());
            // A null move means no swap was picked. Shuffle mode is then set only if the rule is
            // not already in it.
            if(move != null)
                rule.StartCoroutine(rule.SwapByPlayerRoutine(Slot.allActive[move.from], Slot.allActive[move.to]));
            else if(rule.GetMode() != PlayingMode.Shuffle)
                rule.SetMode(PlayingMode.Shuffle, false);
            yield return new WaitForSeconds(1f);
        }
    }
}

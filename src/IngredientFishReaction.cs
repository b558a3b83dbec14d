/*
 * A match reaction at priority -100 that hits every IngredientFishChip lying directly below a
 * holder.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Yurowm.GameCore;

public class IngredientFishReaction : Reaction
{
	public override int GetPriority()
	{
		return -100;
	}

	public override ReactionType GetReactionType()
	{
		return ReactionType.Match;
	}

	public override IEnumerator React()
	{
		IngredientFishChip.lastDestroyDate = 0;
		List<IngredientFishHolder> holders = ILiveContent.GetAll((IngredientFishHolder x) => x.slot[Side.Bottom] != null && x.slot[Side.Bottom].chip != null && x.slot[Side.Bottom].chip is IngredientFishChip);
		// If no holder has a fish below it, the reaction ends without yielding any result.
		if (holders.Count == 0)
		{
			yield break;
		}
		HitContext context = new HitContext(HitReason.Reaction);
		foreach (IngredientFishHolder holder in holders)
		{
			holder.slot[Side.Bottom].chip.Hit(context);
		}
		// After the hits it asks for gravity and a repeat, then waits one second.
		yield return ReactionResult.GravityAndRepeate;
		yield return new WaitForSeconds(1f);
	}
}

/*
 * Marks a slot as an ingredient fish holder that stores no data, never contains a chip and reports
 * compatibility only with IngredientsFishGoal.
 */
using System;
using System.Xml.Linq;
using Yurowm.GameCore;

[SlotTagRenderer('I', ConsoleColor.Yellow, ConsoleColor.Black, 0)]
public class IngredientFishHolder : IBlock, IGoalExclusive
{
	/// <summary>
	/// The tag shows when any content entry in the slot settings is named IngredientFishHolder.
	/// </summary>
	public static bool IsTagVisible(SlotSettings slot)
	{
		return slot.content.Contains((SlotContent x) => x.name == "IngredientFishHolder");
	}

	public override void Serialize(XElement xContent)
	{
	}

	public override void Deserialize(XElement xContent, SlotContent slotContent)
	{
	}

	public bool IsCompatibleWithGoal(ILevelGoal goal)
	{
		return goal is IngredientsFishGoal;
	}

	public override bool CanItContainChip()
	{
		return false;
	}
}

/*
 * Spawns new field pieces by drawing a colour and a piece type from two weighted random bags and
 * handing the matching prefab to FieldAssistant. Init must run first to fetch the prefabs.
 * SetValues can then adjust the probabilities, and SimpleInit builds both bags from the session's
 * colour mask. After that, CreateChip draws from the bags each time a slot needs filling.
 * RemoveBrooms rebuilds the type bag with the broom weight folded into simple chips.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;
using Yurowm.GameCore;

public class ChipBag : Singleton<ChipBag> {
	/// <summary>
	/// Set by MinigameManager.GetDesignAt from its bagRandomization flag.
	/// </summary>
	public static bool active;

	public RandomBag colorBag;

	public RandomBag typeBag;

	public int bagSize = 100;

	public float simpleChipProb = 99f;

	public float grayBombProb = 1f;

	public int colorSequenceSize = 1;

	private Broom broom;

	private SimpleChip mainChip;

	private SimpleBomb simpleBomb;

	private GrayBomb grayBomb;

	public float bombProb;

	public float broomProb;

	private List<object> typeArray;

	private List<float> weightsArray;

	public void Init () {
		this.mainChip = Content.GetPrefab<SimpleChip> ((SimpleChip x) => !(x == null));
		this.simpleBomb = Content.GetPrefab<SimpleBomb> ((Func<SimpleBomb, bool>) null);
		this.grayBomb = Content.GetPrefab<GrayBomb> ((Func<GrayBomb, bool>) null);
		this.broom = Content.GetPrefab<Broom> ((Func<Broom, bool>) null);
	}

	/// <summary>
	/// The broom probability comes from the design only when one is given, and it is subtracted
	/// from the simple-chip weight so the two share that amount. For example, simpleChipProb 99
	/// with broomProb 5 leaves 94 for simple chips. With a null design, the previous broomProb is
	/// kept and still subtracted.
	/// </summary>
	public void SetValues (int bagSize, int colorSequenceSize, float grayBombProb, float simpleChipProb, LevelDesign design) {
		if(design != null) this.broomProb = design.broomProb;
		this.bagSize = bagSize;
		this.grayBombProb = grayBombProb;
		this.simpleChipProb = simpleChipProb - this.broomProb;
		this.colorSequenceSize = colorSequenceSize;
	}

	public void SimpleInit () {
		// Every colour in the mask gets an equal weight; for example, five colours give 0.2 each.
		float colorWeight = 1f / SessionInfo.current.colorMask.Count;
		List<object> colors = new List<object> ();
		List<float> colorWeights = new List<float> ();
		foreach (KeyValuePair<ItemColor, ItemColor> maskEntry in SessionInfo.current.colorMask) {
			colors.Add (maskEntry.Value);
			colorWeights.Add (colorWeight);
		}
		this.colorBag = new RandomBag ();
		this.colorBag.Initialize (colors, colorWeights, this.bagSize, this.colorSequenceSize);
		// The type tags and weights are parallel lists: weightsArray[i] is the weight of
		// typeArray[i], and CreateChip compares against these same tags.
		this.typeArray = new List<object> {
			"SB",
			"SC",
			"GB",
			"B"
		};
		this.weightsArray = new List<float> {
			this.bombProb,
			this.simpleChipProb,
			this.grayBombProb,
			this.broomProb
		};
		this.typeBag = new RandomBag ();
		this.typeBag.Initialize (this.typeArray, this.weightsArray, this.bagSize, 100);
	}

	public void RemoveBrooms () {
		// Requires the broom tag to still be in typeArray, which holds only until the first call.
		int broomIndex = this.typeArray.FindIndex ((object type) => (string)type == "B");
		int simpleChipIndex = this.typeArray.FindIndex ((object type) => (string)type == "SC");
		// Moving the broom weight onto simple chips keeps the total unchanged; for example, SC 94
		// and B 5 become SC 99. Both lists are trimmed at the same index to stay parallel before
		// the bag is rebuilt.
		this.weightsArray [simpleChipIndex] += this.weightsArray [broomIndex];
		this.typeArray.RemoveAt (broomIndex);
		this.weightsArray.RemoveAt (broomIndex);
		this.typeBag.Initialize (this.typeArray, this.weightsArray, this.bagSize, 100);
	}

	private void CreateBroom (Slot slot, Vector3 offset) {
		MonoBehaviourAssistant<FieldAssistant>.main.CreateNewContent(this.broom, slot, offset, ItemColor.Dust);
	}

	private void CreateSimpleChip (Slot slot, Vector3 offset, ItemColor color) {
		MonoBehaviourAssistant<FieldAssistant>.main.CreateNewContent (this.mainChip, slot, offset, color);
	}

	private void CreateSimpleBomb (Slot slot, Vector3 offset, ItemColor color) {
		MonoBehaviourAssistant<FieldAssistant>.main.CreateNewContent (this.simpleBomb, slot, offset, color);
	}

	private void CreateGrayBomb (Slot slot, Vector3 offset, ItemColor color) {
		MonoBehaviourAssistant<FieldAssistant>.main.CreateNewContent (this.grayBomb, slot, offset, color);
	}

	public void CreateChip (Slot slot, Vector3 offset) {
		// A colour is drawn on every call, even for brooms, which ignore it and use
		// ItemColor.Dust. The type tag then picks the prefab, and any tag other than SB, GB or B
		// falls through to a simple chip.
		ItemColor color = (ItemColor)this.colorBag.GetItem ();
		string type = (string)this.typeBag.GetItem ();
		if (type.Equals ("SB")) {
			this.CreateSimpleBomb (slot, offset, color);
			return;
		}
		if (type.Equals ("GB")) {
			this.CreateGrayBomb (slot, offset, color);
			return;
		}
		if (type.Equals ("B")) {
			this.CreateBroom (slot, offset);
			return;
		}
		this.CreateSimpleChip (slot, offset, color);
	}
}

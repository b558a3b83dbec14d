/*
 * Maps a numeric version onto inspector-filled lists of sprites and prefabs, wrapping with modulo
 * so any non-negative version picks an entry. Prefab lookups return a new instance that the caller
 * then owns.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using UnityEngine;

public class GraphicVersionManager : Manager {
	public List<Sprite> stoneChipVersions;

	public List<Sprite> origami;

	public List<GameObject> sandwichVersions;

	public List<Sprite> lockBlockVersions;

	public List<Sprite> ingredientVersions;

	public List<GameObject> shelfVersion;

	public List<Sprite> generatorVersion;

	public override void Init () {
	}

	public Sprite GetStoneChipVersion (int version) {
		// For example, version 7 with three sprites gives index 7 % 3 = 1. A negative version
		// yields a negative index, and an empty list throws.
		return this.stoneChipVersions[version % this.stoneChipVersions.Count];
	}

	public Sprite GetRandomOrigamiSprite () {
		return this.origami.GetRandomItem<Sprite> ();
	}

	public GameObject GetSandwichVersion (int version) {
		return UnityEngine.Object.Instantiate<GameObject> (this.sandwichVersions[version % this.sandwichVersions.Count]);
	}

	public Sprite GetLockBlockVersion (int version) {
		return this.lockBlockVersions[version % this.lockBlockVersions.Count];
	}

	public Sprite GetIngredientVersion (int version) {
		return this.ingredientVersions[version % this.ingredientVersions.Count];
	}

	public GameObject GetShelfVersion (int version) {
		return UnityEngine.Object.Instantiate<GameObject> (this.shelfVersion[version % this.shelfVersion.Count]);
	}

	public Sprite GetGeneratorVersion (int version) {
		return this.generatorVersion[version % this.generatorVersion.Count];
	}
}

/*
 * Holds a dialogue prefab reference for other code; its Init does nothing.
 */
using Common.Managers;
using UnityEngine;

public class DialogueManager : Manager {
	public GameObject dialoguePrefab;

	public override void Init () {
	}
}

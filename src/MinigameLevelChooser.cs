/*
 * Lets the player step through or type the current minigame level. The buttons change
 * MinigameManager's current level by one and the text field sets it directly, each then refreshing
 * the displayed number.
 */
using Common.Managers;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Yurowm.GameCore;

public class MinigameLevelChooser : MonoBehaviour {
	public Text text;

	public Button upButton;

	public Button downButton;

	public InputField inputField;

	private void Start () {
		this.SetCurrent ();
		this.upButton.AddClickListener (delegate {
			Manager.Get<MinigameManager> ().currentData.currentLevel++;
			this.SetCurrent ();
		}, true);
		this.downButton.AddClickListener (delegate {
			Manager.Get<MinigameManager> ().currentData.currentLevel--;
			this.SetCurrent ();
		}, true);
		this.inputField.onEndEdit.AddListener (new UnityAction<string> (this.OnEditEnd));
	}

	public void OnEditEnd (string str) {
		int currentLevel;
		// A valid number also selects that level's design, which the buttons do not. Non-numeric
		// input is discarded by writing the current level back into the field.
		if (int.TryParse (str, out currentLevel)) {
			Manager.Get<MinigameManager> ().currentData.currentLevel = currentLevel;
			LevelDesign.selected = MonoBehaviourAssistant<LevelAssistant>.main.GetDesign (currentLevel);
			this.SetCurrent ();
			return;
		}
		this.inputField.text = Manager.Get<MinigameManager> ().currentData.currentLevel.ToString ();
	}

	public void SetCurrent () {
		this.text.text = Manager.Get<MinigameManager> ().GetLevelNumberToShow ().ToString ();
	}
}

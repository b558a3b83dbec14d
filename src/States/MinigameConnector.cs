/*
 * Binds the in-game minigame UI: its buttons, the booster counters, a darkened booster backdrop
 * and a tap-to-skip overlay. Init wires the buttons and subscribes to the booster assistant's
 * finish stream, and CreateBoosterButtons then spawns one counter per enabled booster. Clicking a
 * counter either arms that booster, fading the backdrop in and dimming the other counters, or
 * opens the shop when the booster cannot be used. A second click cancels it, and OnBoosterFinish
 * takes one from stock, reports the use and resets the UI. currentBoosterCounter holds the armed
 * booster's name and is empty when none is armed.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States.UI;
using Common.MVC.Popup;
using Common.Serializable.FSM;
using Common.Utils;
using Events.Activities;
using I2.Loc;
using UnityEngine.Assertions;
using UnityEngine.UI;
using UnityHTTP;
using UnityUtilities;
using Zenject;
using Random = System.Random;
using TMPro;
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using Yurowm.GameCore;

namespace States
{
	public class MinigameConnector : UIConnector
	{
		public Button minigameBtn;
		public Button quitMinigameBtn;
		public Button winButton;
		public Button addMovesButton;
		public Action skipEndAction;
		public Button runAIButton;

		public GameObject blende;
		public MinigameStatusPanel statusPanel;
		public GameObject tapToSkipObj;
		public GameObject tapToSkipInstance;
		public GameObject boosterView;
		public GameObject boosterButton;
		public Text levelName;
		public Image boosterBG;

		private Minigame minigame;
		/// <summary>
		/// Maps each booster name to its spawned counter button; filled by
		/// CreateBoosterCounterButton and looked up by name when a booster finishes or is
		/// highlighted.
		/// </summary>
		private Dictionary<string, BoosterCounterButton> boosterCounterButtons =
			new Dictionary<string, BoosterCounterButton>();

		public SelectUIElement selector;
		public MinigameBackground background;
		public GameObject ribbon;

		private bool tapToSkipCreated;
		private bool isDialogueShowing;
		private bool boosterHighlight;
		/// <summary>
		/// Counters that can get the low-moves bounce hint; boosters whose name contains TORNADO,
		/// in any letter case, are left out.
		/// </summary>
		private List<BoosterCounterButton> counterButtons = new List<BoosterCounterButton>();

		/// <summary>
		/// Name of the armed booster; when it is null or empty, OnBoosterFinish does nothing.
		/// </summary>
		private String currentBoosterCounter;

		public Subject<string> boosterClicked = new Subject<string>();

		public void Init(Minigame minigame, Action minigameAction, Action quitMinigame, Action skipEndAnimations,
			Action winCheat, Action addMovesCheat,
			System.Action<AnimatorStateInfo> onBlende, Color ribbonColor)
		{
			this.minigame = minigame;
			
			minigameBtn.AddClickListener(minigameAction);
			quitMinigameBtn.AddClickListener(quitMinigame);
			winButton.AddClickListener(winCheat);
			addMovesButton.AddClickListener(addMovesCheat);
			skipEndAction = skipEndAnimations;
		 	GetComponent<Animator>().SetTrigger("Show");
			
			// Forwards every animator state entry on this object to onBlende with its
			// AnimatorStateInfo.
			gameObject.AddStateMachineObserableEnter(stateInfo => { onBlende(stateInfo.StateInfo); });

			// AddTo(gameObject) ties the subscription to this GameObject, so it is disposed when
			// the connector is destroyed.
			MonoBehaviourAssistant<BoosterAssistant>.main.onBoosterFinish.Subscribe(b => OnBoosterFinish())
				.AddTo(gameObject);
			
			SetRibbonColor(ribbonColor);

			boosterHighlight = false;
		}

		private void SetRibbonColor(Color color)
		{
			Array.ForEach(ribbon.GetComponentsInChildren<Image>(), i => i.color = color);
		}

		public void OnBoosterFinish()
		{
			// A booster that finishes while no counter is armed is ignored.
			if (String.IsNullOrEmpty(currentBoosterCounter))
				return;

			boosterBG.gameObject.SetActive(true);
			boosterBG.color = boosterBG.color.WithAlpha(0.9f);
			// Fades the backdrop alpha from 0.9 to 0 with a duration argument of 0.3, then hides
			// it; the null checks cover the image being destroyed during the fade.
			FloatAnimator.CreateNewAnimation((f) =>
			{
				if (boosterBG != null)
					boosterBG.color = boosterBG.color.WithAlpha(f);
			}, 0.9f, 0f, 0.3f, () =>
				{
					if (boosterBG != null)
						boosterBG.gameObject.SetActive(false);
				});

			// The armed booster has been used up: one is taken from the player's stock.
			Manager.Get<BoosterManager>().UseBooster(currentBoosterCounter);
			Minigame.StatInformation info = minigame.GetStatInfo();
			Singleton<MatchStatSender>.get.BoosterUse(info.roomName, info.designName, info.desingNumber, info.movesMax, info.movesCurrent, info.adShown, currentBoosterCounter, minigame.GetMinigameId());
			// Requires currentBoosterCounter to be a key of boosterCounterButtons, which holds
			// when it was set by a counter click.
			boosterCounterButtons[currentBoosterCounter].UpdateText();
			boosterCounterButtons[currentBoosterCounter].clicked = false;
			// Cleared before EnableBooster is called, so the status panel receives an empty name.
			currentBoosterCounter = String.Empty;
			statusPanel.EnableBooster(false, currentBoosterCounter);
			BoosterButtonsEnableForground(false);

			selector.Deselect();
		}

		public void BoosterButtonsEnableForground(bool enable)
		{
			foreach (var counters in boosterCounterButtons)
			{
				counters.Value.EnableForground(enable);
			}
		}

		public void BoosterButtonsEnableForgroundCurrent()
		{
			foreach (var counters in boosterCounterButtons)
			{
				// Every counter except the armed one gets its foreground enabled; with A armed
				// among A, B and C, B and C get true and A gets false.
				counters.Value.EnableForground(!counters.Key.Equals(currentBoosterCounter));
			}
		}

		public void CreateBoosterButtons(int currentLevel)
		{
			// At most four buttons are made: once i reaches 4 the method returns, and any later
			// enabled boosters get no counter.
			int i = 0;
			counterButtons = new List<BoosterCounterButton>();
			foreach (var booster in Manager.Get<BoosterManager>().GetEnabledBoosters(currentLevel))
			{
				if (i > 3)
				{
					return;
				}

				BoosterCounterButton boosterCounter = CreateBoosterCounterButton(booster);
				if (!booster.name.ToUpper().Contains("TORNADO"))
				{
					counterButtons.Add(boosterCounter);
				}

				boosterCounter.Init(booster.name, booster.icon, () =>
				{
					string currentBooster = MonoBehaviourAssistant<BoosterAssistant>.main.GetCurrentBoosterName();
					// A click is acted on only when no booster is current in the assistant or the
					// current one is this booster; otherwise only the bounce hints are cleared.
					if (currentBooster.Equals(booster.name) || string.IsNullOrEmpty(currentBooster))
					{
						if (!boosterCounter.clicked)
						{
							BoosterCounterClick(currentLevel, booster, boosterCounter);
						}
						else
						{
							if (!Dialogue.isDialogActive)
							{
								CancelBoosterCounter(boosterCounter);
							}
						}
					}
                    
					// Any counter click stops all bounce hints, whichever branch ran.
					counterButtons.ForEach(counter => counter.GetComponent<Animator>().SetBool("bounce", false));
				});
				i++;
			}
		}

		public void SubscribeHighlights()
		{
			SessionInfo.current.movesEvent.Subscribe(i =>
			{
				if (!boosterHighlight)
				{
					// Fires once per connector, when the movesEvent value drops below 20% of the
					// design's move count; with 30 moves the threshold is 6, so the hint fires at
					// 5 or fewer.
					if (i < SessionInfo.current.design.movesCount * 0.2f)
					{
						boosterHighlight = true;
						if (counterButtons.Count > 0)
							counterButtons.GetRandomItem().GetComponent<Animator>().SetBool("bounce", true);
					}
				}
			}).AddTo(minigame.disposableObject);
		}

		public void HighlightBooster(string boosterName)
		{
			if (boosterCounterButtons.ContainsKey(boosterName))
			{
				// If the player holds none of this booster, one is granted and the counter text is
				// refreshed before it is selected.
				if (Manager.Get<BoosterManager>().GetBoosterCount(boosterName) == 0)
				{
					Manager.Get<BoosterManager>().AddBooster(boosterName, 1);
					boosterCounterButtons[boosterName].UpdateText();
				}

				selector.Select(boosterCounterButtons[boosterName].gameObject);
			}
		}

		private BoosterCounterButton CreateBoosterCounterButton(IBooster booster)
		{
			// The button is created under boosterView with its scale and local position reset; the
			// name mapping replaces any earlier button stored for the same booster name.
			var counter = Instantiate(boosterButton, boosterView.transform);
			counter.transform.SetParent(boosterView.transform);
			counter.transform.localScale = Vector3.one;
			counter.transform.localPosition = Vector3.zero;

			BoosterCounterButton boosterCounter = counter.GetComponent<BoosterCounterButton>();
			boosterCounterButtons[booster.name] = boosterCounter;
			return boosterCounter;
		}

		public IObservable<string> boosterClickEvent
		{
			get { return boosterClicked.AsObservable(); }
		}

		public void RiseBoosterClicked(string boosterName)
		{
			boosterClicked.OnNext(boosterName);
		}

		private void BoosterCounterClick(int counterLevel, IBooster booster, BoosterCounterButton boosterCounter)
		{
			// On levels 1, 10, 13 and 17 the Dialogue.CanUseBooster gate is skipped; on any other
			// level a false result ends the click before any event is raised.
			var dialogPass = counterLevel == 13 || counterLevel == 10 || counterLevel == 1 || counterLevel == 17;
			if (!dialogPass)
			{
				if ( !Dialogue.CanUseBooster() )
				{
					return;
				}
			}

			// The click event is raised before the usability check, so subscribers also see clicks
			// that end in the shop.
			RiseBoosterClicked(booster.name);

			BoosterManager manager = Manager.Get<BoosterManager>();
			// Arming records the name, marks the counter, fades the backdrop from 0 to 0.9 and
			// asks the manager to run the booster.
			if (manager.CanUseBooster(booster.name))
			{
				currentBoosterCounter = booster.name;
				boosterCounter.clicked = true;
				boosterBG.gameObject.SetActive(true);
				boosterBG.color = boosterBG.color.WithAlpha(0f);
				FloatAnimator.CreateNewAnimation((f) => boosterBG.color = boosterBG.color.WithAlpha(f), 0f, 0.9f, 0.3f,
					() => { });
				BoosterButtonsEnableForgroundCurrent();
				statusPanel.EnableBooster(true, booster.name);
				Manager.Get<BoosterManager>().TryToRunBooster(booster.name);
			}
			else
			{
				// When the booster cannot be used and no dialogue is active, any running booster
				// is cancelled, the armed state is cleared and the shop opens; the shop callback
				// refreshes this counter's text.
				if (Dialogue.isDialogActive)
				{
					return;
				}

				Manager.Get<BoosterManager>().CancelBooster();
				BoosterButtonsEnableForground(false);
				currentBoosterCounter = String.Empty;
				boosterCounter.clicked = false;
				Manager.Get<BoosterManager>().ShowBoosterShop(booster, () => boosterCounter.UpdateText());
			}
		}

		private void CancelBoosterCounter(BoosterCounterButton boosterCounter)
		{
			// Cancelling works only in the Click control mode; in any other mode the counter stays
			// armed.
			if (ControlAssistant.main.GetMode() != ControlAssistant.ControlMode.Click)
			{
				return;
			}

			boosterCounter.clicked = false;
			boosterBG.gameObject.SetActive(true);
			boosterBG.color = boosterBG.color.WithAlpha(0.9f);
			FloatAnimator.CreateNewAnimation((f) => boosterBG.color = boosterBG.color.WithAlpha(f), 0.9f, 0f, 0.3f,
				() => { boosterBG.gameObject.SetActive(false); });
			statusPanel.EnableBooster(false, string.Empty);
			Manager.Get<BoosterManager>().CancelBooster();
			currentBoosterCounter = String.Empty;
			BoosterButtonsEnableForground(false);
		}


		public void CreateTapToSkip()
		{
			// The overlay is created at most once per connector: tapToSkipCreated stays true after
			// DestroyTapToSkip, so later calls return even when the instance is gone.
			if (tapToSkipInstance != null || tapToSkipCreated)
			{
				return;
			}

			tapToSkipInstance = Instantiate(tapToSkipObj);
			tapToSkipInstance
				.GetComponentInChildren<TextMeshProUGUI>()
				.SetText(Manager.Get<TranslationsManager>().GetText("minigame.taptoskip", "TAP TO SKIP"));
			var button = tapToSkipInstance.GetComponentInChildren<Button>();
			button.AddClickListener(() =>
			{
				// Runs the skip callback given to Init, then removes the overlay; the quit button
				// hidden below is not shown again here.
				skipEndAction.Invoke();
				DestroyTapToSkip();
			});
			quitMinigameBtn.gameObject.SetActive(false);
			tapToSkipCreated = true;
		}

		public void DestroyTapToSkip()
		{
			Debug.LogError("DestroyTapToSkip");
			Destroy(tapToSkipInstance);
		}
	}
}

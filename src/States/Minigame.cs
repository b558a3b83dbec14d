/*
 * Runs a match-three minigame as a state on the state machine. StartState reads the start
 * parameter, difficulty and design, and builds the booster buttons. InitConector spends energy
 * and, a moment later, wires the connector's callbacks. When the connector's animator reports
 * "Shown", StartMinigame begins either a player session or an AI test run. Events from the session
 * rule reach handlers through subscriptions owned by a disposable GameObject; these handlers show
 * win, fail or out-of-moves popups, pay rewards, send finish stats and recalculate player skill
 * from the per-run counters that StartState resets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Common.Managers.States;
using Common.MVP.View;
using Common.Utils;
using Economy;
using GameUI;
using Security;
using UniRx;
using UnityEngine;
using Yurowm.GameCore;

namespace States
{
	public class Minigame : HomeDesignState<MinigameConnector>
	{
		public GameObject boosterShopPrefab;

		public GameObject boosterShopInstance;

		/// <summary>
		/// Set true in StartState and back to false only when the field camera slide in
		/// StartFieldAnimation completes.
		/// </summary>
		public static bool animatingCamera;

		private LevelDesign design;

		/// <summary>
		/// Completed boosters counted by name in OnBoosterFinish and passed to the skill
		/// recalculation on both win and fail.
		/// </summary>
		private Dictionary<string, int> boostersUsed = new Dictionary<string, int>();

		/// <summary>
		/// Set by ShowWinWindow. It stops OnSuccess from paying out twice in a player run, and it
		/// becomes both flags of the GameplayStartParam used once the connector is hidden.
		/// </summary>
		private bool wonMinigame;

		/// <summary>
		/// Number of accepted move purchases. OnNoMoves compares it with buyMovementTimes, and it
		/// goes into the stats and the skill recalculation.
		/// </summary>
		private int boughtMovesCounter;

		private MinigameStartParam startParam;

		/// <summary>
		/// Captured in StartState and used in GetMinigameId, so each start of the same design gets
		/// its own id.
		/// </summary>
		private double startTimeStamp;

		private List<IBooster> passiveBoosters;

		private PlayerSkillManager playerSkillManager;

		private Difficulty difficulty;

		/// <summary>
		/// Owns every session subscription via AddTo. SubscribeForMinigameEvents destroys it and
		/// creates a new one, which disposes the previous handlers.
		/// </summary>
		[HideInInspector]
		public GameObject disposableObject;
		/// <summary>
		/// Static, so all listeners share one stream. RiseMinigameWin pushes into it, and
		/// minigameWinEvent exposes it read-only.
		/// </summary>
		public static Subject<bool> minigameWin = new Subject<bool>();

		public static IObservable<bool> minigameWinEvent => minigameWin.AsObservable();

		/// <summary>
		/// Snapshot of run statistics. movesCurrent is movesMax minus the session's burned moves,
		/// e.g. 25 max with 7 burned gives 18.
		/// </summary>
		public class StatInformation
		{
			public string roomName;

			public string designName;

			public int desingNumber;

			public int movesMax;

			public int movesCurrent;

			public int adShown;

			public StatInformation(string roomName, string designName, int desingNumber, int movesMax, int movesCurrent, int adShown)
			{
				this.roomName = roomName;
				this.designName = designName;
				this.desingNumber = desingNumber;
				this.movesMax = movesMax;
				this.movesCurrent = movesCurrent;
				this.adShown = adShown;
			}
		}

		public static void RiseMinigameWin(bool win)
		{
			minigameWin.OnNext(win);
		}

		public override void StartState(StartParameter startParameter)
		{
			// Supplies the ai flag, the passive boosters and levelSim used later by StartMinigame
			// and the AI run.
			startParam = (startParameter as MinigameStartParam);
			base.StartState(startParameter);
			playerSkillManager = global::Common.Managers.Manager.Get<PlayerSkillManager>();
			difficulty = playerSkillManager.GetDifficultySetting();
			design = LevelDesign.selected;
			wonMinigame = false;
			boughtMovesCounter = 0;
			boostersUsed.Clear();
			startTimeStamp = Misc.GetTimeStamp();
			animatingCamera = true;
			// This design replaces the one read from LevelDesign.selected, and the null check
			// below applies to it.
			design = global::Common.Managers.Manager.Get<MinigameManager>().GetDesign();
			if (design == null)
			{
				// Without a design, the minigame state is popped and EndGame pushed, so the
				// background and booster buttons are never set up.
				global::Common.Managers.Manager.Get<StateMachineManager>().PopState();
				global::Common.Managers.Manager.Get<StateMachineManager>().PushState<EndGame>(null);
			}
			else
			{
				passiveBoosters = startParam.boosters;
				// Camera depth is 1 during play and drops to 0.75 while a win, fail, quit or
				// out-of-moves popup is up.
				GameCamera.camera.depth = 1f;
				connector.background.Init(showFloor: true, global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name));
				// The booster buttons are there while the loading hint still covers the minigame,
				// so a dialogue can highlight one as soon as the minigame is the current state.
				connector.CreateBoosterButtons(design.number);
			}
		}

		/// <summary>
		/// Runs only when ChipBag.active. It keeps the current bag size and splits by bomb share,
		/// e.g. bombs 0.2 leaves 0.8 for the other value, then runs Init and SimpleInit in that
		/// order.
		/// </summary>
		private void InitializeBag(Difficulty difficulty, LevelDesign design)
		{
			if (ChipBag.active)
			{
				Singleton<ChipBag>.get.SetValues(Singleton<ChipBag>.get.bagSize, difficulty.automatch, difficulty.bombs, 1f - difficulty.bombs, design);
				Singleton<ChipBag>.get.Init();
				Singleton<ChipBag>.get.SimpleInit();
			}
		}

		public override void UnfreezeState()
		{
			base.UnfreezeState();
		}

		public void HighlightBooster(string booster)
		{
			connector.HighlightBooster(booster);
		}

		public IObservable<string> boosterClickEvent => connector.boosterClickEvent;

		/// <summary>
		/// Activates the connector, spends energy and starts the music. connector.Init runs from a
		/// 1 ms UniRx timer, so it happens after this call returns; it gets OnSuccess for both
		/// success slots, plus the quit, no-moves and hide-animation handlers.
		/// </summary>
		public void InitConector()
		{
			connector.gameObject.SetActive(value: true);
			global::Common.Managers.Manager.Get<EnergyManager>().DecreaseEnergy();
			AudioAssistant.PlayTrack("MatchThree");
			Observable.Timer(TimeSpan.FromMilliseconds(1.0)).Subscribe(delegate
			{
				connector.Init(this, null, OnQuit, OnSuccess, OnSuccess, OnNoMoves, OnHideAnimation, GetRibbonsColor());
				connector.levelName.text = design.name;
			});
		}

		/// <summary>
		/// Returns the content popup header for hard levels and null otherwise.
		/// </summary>
		private GameObject GetPopupHeader()
		{
			if (global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name))
			{
				return global::Common.Managers.Manager.Get<ContentManager>().popupHeader;
			}
			return null;
		}

		/// <summary>
		/// Ribbon colour comes from the "hard" or "normal" named colour, depending on the level
		/// model.
		/// </summary>
		private Color GetRibbonsColor()
		{
			if (global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name))
			{
				return global::Common.Managers.Manager.Get<ColorManager>().GetColorForName("hard");
			}
			return global::Common.Managers.Manager.Get<ColorManager>().GetColorForName("normal");
		}

		/// <summary>
		/// When NoEverSended returns false for MINIGAME_STARTED, SECOND_MINIGAME_ATTEMPT is raised
		/// first. MINIGAME_STARTED is then raised on every call.
		/// </summary>
		private void TutorialThings()
		{
			if (!HomeDesignFunnel.Instance.NoEverSended(HomeDesignFunnelType.MINIGAME_STARTED.ToString()))
			{
				HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.SECOND_MINIGAME_ATTEMPT.ToString());
			}
			HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.MINIGAME_STARTED.ToString());
		}

		/// <summary>
		/// wonMinigame is set before the win popup is pushed, so any later OnSuccess in a player
		/// run does nothing. The popup's action is EndMinigame, and HideField slides the camera
		/// away at the end.
		/// </summary>
		private void ShowWinWindow()
		{
			GameCamera.camera.depth = 0.75f;
			connector.DestroyTapToSkip();
			RiseMinigameWin(win: true);
			GenericPopup.GenericPopupParam param = new GenericPopup.GenericPopupParam(global::Common.Managers.Manager.Get<TranslationsManager>().GetText("minigame.level.won", "YOU WIN!"), global::Common.Managers.Manager.Get<TranslationsManager>().GetText("minigame.level.next", "NEXT"), global::Common.Managers.Manager.Get<ContentManager>().GetWinContent(GetLevelReward(design.number)), null, EndMinigame, null, 0, GenericPopup.RibbonColor.Pink, null, null);
			wonMinigame = true;
			global::Common.Managers.Manager.Get<StateMachineManager>().PushState<GenericPopup>(param);
			AudioAssistant.PlayTrack(string.Empty);
			AudioAssistant.Shot("Match3Victory");
			// Moves left are real moves minus burned moves. The reward's soft and hard amounts are
			// reported with result "win", whereas the fail and resign stats send -1 and zero
			// rewards.
			Singleton<MatchStatSender>.get.MinigameFinish(global::Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevelName(), design.name, design.number, "win", design.GetRealNumberOfMoves(), design.GetRealNumberOfMoves() - SessionInfo.current.burnedMoves, boughtMovesCounter, GetMinigameId(), 0, GetLevelReward(design.number).soft, GetLevelReward(design.number).hard, playerSkillManager.isEnabled, playerSkillManager.GetSkillValue(), difficulty.name, global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name));
			global::Common.Managers.Manager.Get<TutorialManager>().StepProgress();
			HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.TUTORIAL_FINISHED.ToString());
			if (global::Common.Managers.Manager.Contains<PlayerDataManager>())
			{
				global::Common.Managers.Manager.Get<PlayerDataManager>().SaveMinigame();
			}
			HideField();
		}

		/// <summary>
		/// Joins player id, design name and start timestamp with dots, e.g. "p7.Garden.12345".
		/// </summary>
		public string GetMinigameId()
		{
			return $"{PlayerId.GetId()}.{design.name}.{startTimeStamp}";
		}

		/// <summary>
		/// loseReason is "invalid" when the rule reports a loss and "outOfMoves" when purchases are
		/// used up. Both popup actions pop the popup, run QuitFail and send the stat. The first
		/// action also switches straight to Gameplay with both flags false.
		/// </summary>
		private void ShowFailWindow(string loseReason)
		{
			GameCamera.camera.depth = 0.75f;
			global::Common.Managers.Manager.Get<StateMachineManager>().PushState<GenericPopup>(new GenericPopup.GenericPopupParam(global::Common.Managers.Manager.Get<TranslationsManager>().GetText("minigame.level.lose", "YOU LOSE"), global::Common.Managers.Manager.Get<TranslationsManager>().GetText("minigame.level.failexit", "EXIT"), global::Common.Managers.Manager.Get<ContentManager>().GetFailContent(), null, delegate
			{
				global::Common.Managers.Manager.Get<StateMachineManager>().PopState();
				QuitFail();
				global::Common.Managers.Manager.Get<StateMachineManager>().SetState<Gameplay>(new GameplayStartParam(false, false));
				SendFailStat(loseReason);
			}, delegate
			{
				SendFailStat(loseReason);
				global::Common.Managers.Manager.Get<StateMachineManager>().PopState();
				QuitFail();
			}, 0, GenericPopup.RibbonColor.Red, null, null));
			AudioAssistant.PlayTrack(string.Empty);
			AudioAssistant.Shot("Match3Lose");
		}

		/// <summary>
		/// Uses design.movesCount for the moves, while the finish stats use GetRealNumberOfMoves.
		/// The purchase count fills the adShown slot.
		/// </summary>
		public StatInformation GetStatInfo()
		{
			return new StatInformation(global::Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevelName(), design.name, design.number, design.movesCount, design.movesCount - SessionInfo.current.burnedMoves, boughtMovesCounter);
		}

		/// <summary>
		/// Reads LevelDesign.selected without an instance, so adShown is always 0.
		/// </summary>
		public static StatInformation GetStatInfoStatic()
		{
			return new StatInformation(global::Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevelName(), LevelDesign.selected.name, LevelDesign.selected.number, LevelDesign.selected.movesCount, LevelDesign.selected.movesCount - SessionInfo.current.burnedMoves, 0);
		}

		private void SendFailStat(string failReason)
		{
			Singleton<MatchStatSender>.get.MinigameFinish(global::Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevelName(), design.name, design.number, failReason, design.GetRealNumberOfMoves(), design.GetRealNumberOfMoves() - SessionInfo.current.burnedMoves, boughtMovesCounter, GetMinigameId(), -1, 0, 0, playerSkillManager.isEnabled, playerSkillManager.GetSkillValue(), difficulty.name, global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name));
		}

		private void SendResignStat()
		{
			Singleton<MatchStatSender>.get.MinigameFinish(global::Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevelName(), design.name, design.number, "resign", design.GetRealNumberOfMoves(), design.GetRealNumberOfMoves() - SessionInfo.current.burnedMoves, boughtMovesCounter, GetMinigameId(), -1, 0, 0, playerSkillManager.isEnabled, playerSkillManager.GetSkillValue(), difficulty.name, global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name));
		}

		/// <summary>
		/// Adds the bought moves, resumes the track, restores camera depth and counts the purchase
		/// that OnNoMoves checks.
		/// </summary>
		private void OnOutOfMovesSuccess()
		{
			AddMoves(success: true);
			AudioAssistant.PlayTrack("MatchThree");
			GameCamera.camera.depth = 1f;
			boughtMovesCounter++;
		}

		private void AtStartOutOfMoves()
		{
			GameCamera.camera.depth = 0.75f;
			AudioAssistant.PlayTrack(string.Empty);
			AudioAssistant.Shot("Match3Lose");
		}

		/// <summary>
		/// Runs when the player declines buying moves. It closes the popup, applies the fail path
		/// and reports "outOfMoves".
		/// </summary>
		private void OnFailBuyMoves()
		{
			global::Common.Managers.Manager.Get<StateMachineManager>().PopState();
			QuitFail();
			SendFailStat("outOfMoves");
		}

		private void ShowOutOfMovesWindow()
		{
			global::Common.Managers.Manager.Get<ContentManager>().ShowOutOfMoves(AtStartOutOfMoves, OnOutOfMovesSuccess, OnFailBuyMoves);
		}

		/// <summary>
		/// Asks for confirmation. Confirming runs QuitFail and sends the "resign" stat, and
		/// cancelling pops the popup and restores camera depth through PopWindow.
		/// </summary>
		private void OnQuit()
		{
			GameCamera.camera.depth = 0.75f;
			global::Common.Managers.Manager.Get<StateMachineManager>().PushState<GenericPopup>(new GenericPopup.GenericPopupParam(global::Common.Managers.Manager.Get<TranslationsManager>().GetText("minigame.level.exitlevel", "EXIT LEVEL"), global::Common.Managers.Manager.Get<TranslationsManager>().GetText("minigame.level.exit", "EXIT"), global::Common.Managers.Manager.Get<ContentManager>().GetOutOfExitContent(), null, delegate
			{
				QuitFail();
				SendResignStat();
			}, PopWindow, 0, GenericPopup.RibbonColor.Red, null, null));
		}

		private void PopWindow()
		{
			global::Common.Managers.Manager.Get<StateMachineManager>().PopState();
			GameCamera.camera.depth = 1f;
		}

		private void OnInitialWindowHide(bool result)
		{
			GameCamera.camera.depth = 1f;
		}

		public override void PrepareState()
		{
		}

		private void OnPlayClick()
		{
			AnimateFieldCamera();
		}

		/// <summary>
		/// Called from OnHideAnimation once the connector reaches its "Shown" animator state.
		/// </summary>
		public void StartMinigame()
		{
			if (startParam.ai)
			{
				StartMinigameAI();
			}
			else
			{
				StartMinigameReal();
			}
		}

		public void StartMinigameReal()
		{
			// Bonus move percentage comes from the difficulty and is set before SessionInfo is
			// built from the design.
			LevelDesign.selected.SetBonusMovesPercentage(difficulty.moves);
			// The camera stays off until StartFieldAnimation has moved it off-screen, which avoids
			// showing the field at its old position.
			GameCamera.camera.enabled = false;
			SessionInfo.current = new SessionInfo(design);
			// The bag is filled before rule.Run, and passive boosters are attached to the rule
			// before it runs.
			InitializeBag(difficulty, design);
			SessionInfo.current.rule.passiveBoosters = passiveBoosters;
			SessionInfo.current.rule.Run();
			SubscribeForMinigameEvents();
			TutorialThings();
			AnimateFieldCamera();
			Singleton<MatchStatSender>.get.MinigameStart(global::Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevelName(), design.name, design.number, playerSkillManager.isEnabled, playerSkillManager.GetSkillValue(), difficulty.name, global::Common.Managers.Manager.Get<ModelManager>().levels.IsLevelHard(design.name), GetMinigameId());
		}

		/// <summary>
		/// Starts an AI test using levelSim and the default difficulty instead of the player's.
		/// After 0.5 s it animates the camera, subscribes to events and shows levelSim on the
		/// status panel; AddTo(this) ties the timer to this component.
		/// </summary>
		public void StartMinigameAI()
		{
			MonoBehaviourSingleton<AISupervisor>.get.StartTest();
			LevelAssistant.RunAI();
			LevelAssistant.TestLevel(startParam.levelSim);
			InitializeBag(playerSkillManager.defaultDifficulty, design);
			Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(delegate
			{
				AnimateFieldCamera();
				SubscribeForMinigameEvents();
				connector.statusPanel.Init(startParam.levelSim);
			}).AddTo(this);
		}

		private void SubscribeForMinigameEvents()
		{
			DestroyUtil.DestroyIfNotNull(disposableObject);
			disposableObject = new GameObject("disposable");
			// Running out of moves goes to OnNoMoves, which offers purchases, ends the run or tops
			// up moves for AI.
			SessionInfo.current.rule.noMovesEvent.Subscribe(delegate
			{
				OnNoMoves();
			}).AddTo(disposableObject);
			SessionInfo.current.rule.onSuccessEvent.Subscribe(delegate
			{
				OnSuccess();
			}).AddTo(disposableObject);
			// A loss ends the AI test, or shows the fail window with reason "invalid" for a
			// player.
			SessionInfo.current.rule.onLoseEvent.Subscribe(delegate
			{
				if (IsAI())
				{
					StartNewTest(success: false);
				}
				else
				{
					ShowFailWindow("invalid");
				}
			}).AddTo(disposableObject);
			SessionInfo.current.rule.onBonusEvent.Subscribe(delegate
			{
				OnBonusStarted();
			}).AddTo(disposableObject);
			// Touch release from the shared utility script is forwarded to the running rule.
			MonoBehaviourSingleton<UtilScript>.get.onTouchRealase.Subscribe(delegate
			{
				SessionInfo.current.rule.OnTouchRelease();
			}).AddTo(disposableObject);
			MonoBehaviourAssistant<BoosterAssistant>.main.onBoosterFinish.Subscribe(delegate(string b)
			{
				OnBoosterFinish(b);
			}).AddTo(disposableObject);
			connector.SubscribeHighlights();
		}

		/// <summary>
		/// First finish of a booster stores 1 and each later one adds 1, e.g. three finishes of "X"
		/// give X = 3.
		/// </summary>
		private void OnBoosterFinish(string boosterName)
		{
			if (boostersUsed.ContainsKey(boosterName))
			{
				boostersUsed[boosterName]++;
			}
			else
			{
				boostersUsed[boosterName] = 1;
			}
		}

		public override void FreezeState()
		{
		}

		public void AnimateFieldCamera()
		{
			StartCoroutine(StartFieldAnimation());
		}

		/// <summary>
		/// The camera rig first jumps 10 units along -x. It waits 0.05 s, enables the camera and
		/// lerps back to the design's valid position over 0.75 s with InOutQuad. On completion it
		/// shows the status panel and clears animatingCamera.
		/// </summary>
		public IEnumerator StartFieldAnimation()
		{
			Vector3 target = GameCamera.main.GetValidPosition(design);
			GameCamera.camera.transform.parent.position = GameCamera.camera.transform.parent.position.Add(-10f, 0f, 0f);
			Vector3 current = GameCamera.camera.transform.parent.position;
			yield return new WaitForSeconds(0.05f);
			GameCamera.camera.enabled = true;
			FloatAnimator.CreateNewAnimation(delegate(float value)
			{
				GameCamera.camera.transform.parent.position = Vector3.Lerp(current, target, value);
			}, 0f, 1f, 0.75f, delegate
			{
				connector.statusPanel.Init(global::Common.Managers.Manager.Get<MinigameManager>().GetLevelNumberToShow());
				connector.statusPanel.PanelShow(show: true);
				animatingCamera = false;
			}, backwards: false, EaseType.InOutQuad);
		}

		/// <summary>
		/// Slides the camera rig a further 10 units along -x over 1.25 s, with no completion
		/// action.
		/// </summary>
		public void HideField()
		{
			Vector3 current = GameCamera.camera.transform.parent.position;
			Vector3 target = GameCamera.camera.transform.parent.position.Add(-10f, 0f, 0f);
			FloatAnimator.CreateNewAnimation(delegate(float value)
			{
				GameCamera.camera.transform.parent.position = Vector3.Lerp(current, target, value);
			}, 0f, 1f, 1.25f, delegate
			{
			}, backwards: false, EaseType.InOutQuad);
		}

		/// <summary>
		/// "Hidden" leaves for Gameplay, passing wonMinigame as both flags, and "Shown" starts the
		/// session.
		/// </summary>
		public void OnHideAnimation(AnimatorStateInfo info)
		{
			if (info.IsName("Hidden"))
			{
				global::Common.Managers.Manager.Get<StateMachineManager>().SetState<Gameplay>(new GameplayStartParam(wonMinigame, wonMinigame));
			}
			else if (info.IsName("Shown"))
			{
				StartMinigame();
			}
		}

		/// <summary>
		/// Records the failure, schedules the energy notification, ends the minigame and
		/// recalculates skill with gameWon false. The moves passed are real moves minus burned
		/// moves, e.g. 30 - 30 = 0 after a run out of moves.
		/// </summary>
		private void QuitFail()
		{
			global::Common.Managers.Manager.Get<MinigameManager>().OnFail();
			global::Common.Managers.Manager.Get<EnergyManager>().ScheduleEnergyNotification();
			EndMinigame();
			playerSkillManager.RecalculateSkillValue(playerSkillManager.HasPlayerEverBoughtAnything(), gameWon: false, boughtMovesCounter, design.GetRealNumberOfMoves() - SessionInfo.current.burnedMoves, boostersUsed);
		}

		private void OnSuccess()
		{
			// An AI run skips the wonMinigame guard, so each AI success pays and ends its test. A
			// player run pays only on the first success.
			if (!wonMinigame || IsAI())
			{
				global::Common.Managers.Manager.Get<MinigameManager>().OnSuccess();
				global::Common.Managers.Manager.Get<EnergyManager>().AddEnergy();
				AddLevelReward();
				if (IsAI())
				{
					StartNewTest(success: true);
				}
				else
				{
					ShowWinWindow();
				}
				connector.DestroyTapToSkip();
				playerSkillManager.RecalculateSkillValue(playerSkillManager.HasPlayerEverBoughtAnything(), gameWon: true, boughtMovesCounter, design.GetRealNumberOfMoves() - SessionInfo.current.burnedMoves, boostersUsed);
			}
		}

		/// <summary>
		/// When AISupervisor.EndTest returns true, control goes to Gameplay; otherwise the same AI
		/// run restarts after one second.
		/// </summary>
		private void StartNewTest(bool success)
		{
			if (MonoBehaviourSingleton<AISupervisor>.get.EndTest(success))
			{
				global::Common.Managers.Manager.Get<StateMachineManager>().SetState<Gameplay>(new GameplayStartParam(false, false));
			}
			else
			{
				Observable.Timer(TimeSpan.FromSeconds(1.0)).Subscribe(delegate
				{
					StartMinigameAI();
				}).AddTo(this);
			}
		}

		private void OnBonusStarted()
		{
			connector.CreateTapToSkip();
		}

		private void OnNoMoves()
		{
			// Question.wainting stays true until AddMoves clears it.
			Question.wainting = true;
			Debug.LogError("Fail: no moves");
			if (IsAI())
			{
				AddMoves(success: true);
			}
			else if (boughtMovesCounter < global::Common.Managers.Manager.Get<ModelManager>().minigame.buyMovementTimes)
			{
				ShowOutOfMovesWindow();
			}
			else
			{
				ShowFailWindow("outOfMoves");
			}
		}

		private bool IsAI()
		{
			return startParam.ai;
		}

		/// <summary>
		/// Adds buyMovementMoves moves one AddMove call at a time, then clears the waiting flag and
		/// restores camera depth.
		/// </summary>
		public void AddMoves(bool success)
		{
			for (int i = 0; i < global::Common.Managers.Manager.Get<ModelManager>().minigame.buyMovementMoves; i++)
			{
				SessionInfo.current.AddMove();
			}
			Question.wainting = false;
			GameCamera.camera.depth = 1f;
		}

		public void EndMinigame()
		{
			MonoBehaviourAssistant<BoosterAssistant>.main.Cancel();
			MonoBehaviourAssistant<SessionAssistant>.main.Quit();
			// The "Hide" trigger starts the connector's hide animation. OnHideAnimation reacts
			// once it reaches "Hidden", which moves the game to Gameplay.
			connector.GetComponent<Animator>().SetTrigger("Hide");
			connector.statusPanel.PanelShow(show: false);
			GameCamera.camera.depth = 1f;
		}

		/// <summary>
		/// Records a win with the rate-us manager. When a prompt is due, EndMinigame runs only
		/// after RateUsState returns; otherwise it runs immediately.
		/// </summary>
		public void EndMinigame(bool success)
		{
			RateUsManager rateUsManager = global::Common.Managers.Manager.Get<RateUsManager>();
			rateUsManager.GameWon();
			if (rateUsManager.ShouldShowRateUs())
			{
				global::Common.Managers.Manager.Get<StateMachineManager>().PushState<RateUsState>(new RateUsState.RateUsStateParameter
				{
					onReturn = delegate
					{
						EndMinigame();
					}
				});
			}
			else
			{
				EndMinigame();
			}
		}

		public void AddLevelReward()
		{
			// Pays the soft and hard amounts configured for this design's number.
			MinigameModel.LevelReward levelReward = GetLevelReward(design.number);
			global::Common.Managers.Manager.Get<CurrencyManager>().AddCurrency(levelReward.soft);
			global::Common.Managers.Manager.Get<CurrencyManager>().AddHardCurrency(levelReward.hard);
		}

		public MinigameModel.LevelReward GetLevelReward(int i)
		{
			return global::Common.Managers.Manager.Get<ModelManager>().minigame.GetLevelReward(i);
		}
	}
}

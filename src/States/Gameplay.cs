using System.Collections.Generic;
using Common.Managers;
using Common.Managers.States;
using TMPro;
using UnityEngine;

namespace States
{
    /// <summary>
    /// Inside a house: the player taps a furniture slot, picks a variant in the item panel and buys
    /// the slot with coins. Buying the last slot finishes the house and unlocks the next one. From
    /// here the minigame starts and the player goes back to the house list.
    /// </summary>
    public class Gameplay : HomeDesignState<GameplayConnector>
    {
        /// <summary>
        /// A touch counts as a tap when shorter than tapTime seconds and moving less than tapMove
        /// (in screen fractions); the slot whose button point lies within selectRadius of the tap
        /// ray is chosen.
        /// </summary>
        public float tapTime = 0.3f;
        public float tapMove = 0.05f;
        public float selectRadius = 2f;
        /// <summary>
        /// Seconds that the loading hint shows before the minigame starts.
        /// </summary>
        public float hintTime = 2f;

        private GameplayStartParam param;
        private LevelThingsContainer levelThings;
        private LevelRepresentation level;
        private bool shown;
        private bool finishedNow;
        private float downTime;
        private Vector2 downPosition;
        private bool moved;
        private FurnitureList selected;
        private Memento selectedBefore;

        public override void StartState(StartParameter startParameter)
        {
            param = startParameter as GameplayStartParam;
            base.StartState(startParameter);
            levelThings = Manager.Get<LevelManager>().levelThings;
            level = levelThings.GetActiveLevel();
            shown = false;
            finishedNow = false;
            selected = null;
            connector.Init(StartMinigame, RunAI, RunDialog, ToLevelChange, OnDownBackground, OnMove, OnClickAtBackground, OnBlendeAnimation);
            connector.AddToObservableOnBlende(OnBlendeAnimation);
            connector.blende.GetComponent<Animator>().SetTrigger("Hide");
        }

        public override string GetName()
        {
            return "Gameplay";
        }

        public override void UpdateState()
        {
            base.UpdateState();
            ShowEnergy();
        }

        /// <summary>
        /// While the infinite window runs its time left shows; otherwise the count, and while not
        /// full the time to the next point.
        /// </summary>
        private void ShowEnergy()
        {
            EnergyManager energy = Manager.Get<EnergyManager>();
            bool infinite = energy.IsEnergyInfinite();
            bool max = !infinite && energy.isEnergyMax();
            connector.energyInfinite.SetActive(infinite);
            connector.energyMax.SetActive(max);
            connector.energyTimer.SetActive(!infinite && !max);
            if (infinite)
                ShowTexts(connector.energyInfinite, FormatTime(energy.GetTimeToInfinityEnd()));
            else if (max)
                ShowTexts(connector.energyMax, energy.GetEnergyString());
            else
                ShowTexts(connector.energyTimer, energy.GetEnergyString(), FormatTime(energy.GetTimeToEnergy()));
        }

        private static void ShowTexts(GameObject holder, params string[] texts)
        {
            TextMeshProUGUI[] labels = holder.GetComponentsInChildren<TextMeshProUGUI>(true);
            for (int i = 0; i < texts.Length; i++)
            {
                labels[i].SetText(texts[i]);
            }
        }

        private static string FormatTime(System.TimeSpan time)
        {
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// Once the blende has faded out the overlay shows, the coin effects play and the dialogs run.
        /// </summary>
        private void OnBlendeAnimation(AnimatorStateInfo info)
        {
            if (shown || !info.IsName("Hidden"))
            {
                return;
            }
            shown = true;
            connector.AnimateStart();
            if (param != null && param.runCoinFx)
            {
                connector.ActivateCoinFx();
            }
            if (param != null && param.runDiamondFx)
            {
                connector.ActivateDiamondsFx();
            }
            level.EnableOutlines();
            RunTutorialOrStartDialog();
        }

        /// <summary>
        /// Entering a house moves the tutorial on; its dialog step runs once, otherwise the house's
        /// start dialog runs on the first visit.
        /// </summary>
        private void RunTutorialOrStartDialog()
        {
            TutorialManager tutorial = Manager.Get<TutorialManager>();
            if (tutorial.CanRunStep(TutorialEnum.EnterLevel))
            {
                tutorial.StepProgress();
            }
            if (tutorial.CanRunStep(TutorialEnum.DialogZoom))
            {
                tutorial.RunDialogForCurrentStep();
                tutorial.StepProgress();
                return;
            }
            LevelRuntimeData data = level.levelData.data;
            if (!data.startDialogRun && level.startLevelDialog.IsNOTNullOrEmpty())
            {
                Dialogue.StartDialogue(level.startLevelDialog);
                data.OnStartDialog();
            }
        }

        /// <summary>
        /// Without energy the out-of-energy offer opens. Otherwise the passive booster popup opens
        /// and its play button starts the minigame with the boosters picked there.
        /// </summary>
        private void StartMinigame(bool ai)
        {
            EnergyManager energy = Manager.Get<EnergyManager>();
            if (!energy.CanUseEnergy())
            {
                Manager.Get<ContentManager>().ShowOutOfEnergy(() => energy.AddEnergy());
                return;
            }
            int number = Manager.Get<MinigameManager>().GetLevelNumberToShow();
            LevelDesign design = Manager.Get<MinigameManager>().GetDesign();
            List<IBooster> boosters = new List<IBooster>();
            Manager.Get<StateMachineManager>().PushState<PassiveBoostersPopup>(new PassiveBoostersPopup.PassiveBoostersPopupParam
            {
                level = number,
                content = Manager.Get<ContentManager>().GetPassiveBoostersContent(number, Manager.Get<BoosterManager>().listOfPassiveBoosters, b => boosters.Add(b), b => boosters.Remove(b)),
                onCancel = () => (Manager.Get<StateMachineManager>().currentState as PassiveBoostersPopup).Hide(),
                onAnimationFinish = play =>
                {
                    if (play)
                    {
                        boosters.ForEach(b => Manager.Get<BoosterManager>().UseBooster(b.name));
                        EnterMinigame(new MinigameStartParam(number, ai, boosters));
                    }
                },
                hard = design != null && Manager.Get<ModelManager>().levels.IsLevelHard(design.name)
            });
        }

        private void RunAI()
        {
            int number = Manager.Get<MinigameManager>().GetLevelNumberToShow();
            MonoBehaviourSingleton<AISupervisor>.get.InitTest(number);
            EnterMinigame(new MinigameStartParam(number, true, new List<IBooster>()));
        }

        /// <summary>
        /// A loading hint covers the start: once covered the minigame is pushed above it, and it is
        /// set up when the hint hides. With no level left the minigame gives way to the end screen
        /// at once, so no hint shows.
        /// </summary>
        private void EnterMinigame(MinigameStartParam minigameParam)
        {
            CloseItemPanel(false);
            StateMachineManager states = Manager.Get<StateMachineManager>();
            if (Manager.Get<MinigameManager>().GetDesign() == null)
            {
                states.PushState<Minigame>(minigameParam);
                return;
            }
            states.PushState<HintLoading>(HintLoading.HintLoadingStart.StartWithRandomHint(() =>
            {
                Minigame minigame = states.currentState as Minigame;
                if (minigame != null)
                {
                    minigame.InitConector();
                }
            }, () => states.PushState<Minigame>(minigameParam), hintTime));
        }

        private void RunDialog()
        {
            if (level.startLevelDialog.IsNOTNullOrEmpty())
            {
                Dialogue.StartDialogue(level.startLevelDialog);
            }
        }

        /// <summary>
        /// After finishing the house in this visit, the house list flies on to the next house.
        /// </summary>
        private void ToLevelChange(LevelChooserStart chooserStart)
        {
            CloseItemPanel(false);
            int next = levelThings.currentIndex + 1;
            if (chooserStart == null && finishedNow && next < Manager.Get<LevelManager>().GetLevelCount())
            {
                chooserStart = new LevelChooserStart(levelThings.currentIndex, next);
            }
            Manager.Get<StateMachineManager>().SetState<LevelChooser>(chooserStart);
        }

        private void OnDownBackground()
        {
            downTime = Time.time;
            downPosition = InputInfo.ConstructInputInfo().inScreenPos;
            moved = false;
        }

        private void OnMove()
        {
            Vector2 offset = InputInfo.ConstructInputInfo().inScreenPos - downPosition;
            moved |= Mathf.Abs(offset.x) > tapMove || Mathf.Abs(offset.y) > tapMove;
        }

        private void OnClickAtBackground()
        {
            if (moved || selected != null || Time.time - downTime > tapTime)
            {
                return;
            }
            FurnitureList furniture = FindFurniture(InputInfo.ConstructInputInfo().inScreenPos);
            if (furniture != null)
            {
                Select(furniture);
            }
        }

        /// <summary>
        /// The bought or buyable slot nearest to the ray from the level camera through the tapped
        /// point, or null when none is within selectRadius.
        /// </summary>
        private FurnitureList FindFurniture(Vector2 screenPos)
        {
            Camera camera = levelThings.levelCamera;
            Vector3 origin = camera.transform.position;
            Vector3 direction = (camera.ViewportToWorldPoint(new Vector3(screenPos.x, screenPos.y, 1)) - origin).normalized;
            FurnitureList nearest = null;
            float nearestDistance = selectRadius;
            foreach (FurnitureList furniture in level.furnitureList)
            {
                if (!level.CanChangeCategory(furniture.name) && !level.CanBeClicked(furniture.name))
                {
                    continue;
                }
                Vector3 toSlot = furniture.GetButtonPosition() - origin;
                float distance = (toSlot - direction * Vector3.Dot(toSlot, direction)).magnitude;
                if (distance < nearestDistance)
                {
                    nearest = furniture;
                    nearestDistance = distance;
                }
            }
            return nearest;
        }

        private int GetCost(FurnitureList furniture)
        {
            return level.CanChangeCategory(furniture.name) ? 0 : Manager.Get<ModelManager>().items.GetCostOfItem(level.levelData.name, furniture.name);
        }

        private void Select(FurnitureList furniture)
        {
            selected = furniture;
            selectedBefore = furniture.CreateMemento();
            level.DisableOutlines();
            connector.itemPanel.Init(CancelSelection, Confirm, (f, index) => f.SetItem(index, true), furniture, GetCost(furniture), furniture.name);
            connector.ShowItemPanel();
        }

        private void CancelSelection()
        {
            selected.SetMemento(selectedBefore);
            CloseItemPanel(true);
        }

        /// <summary>
        /// Buys the slot if needed (without enough coins the choice is undone) and places the
        /// variant.
        /// </summary>
        private void Confirm(int index)
        {
            FurnitureList furniture = selected;
            LevelRuntimeData data = level.levelData.data;
            int cost = GetCost(furniture);
            if (index < 0 || !data.WasCategoryBought(furniture.name) && !data.BuyCategory(furniture.name, cost))
            {
                CancelSelection();
                return;
            }
            data.PlaceObject(furniture.name, index);
            furniture.SetItem(index, true);
            foreach (FurnitureExtension extension in furniture.GetComponents<FurnitureExtension>())
            {
                extension.Apply(false);
            }
            GameObject particles = Manager.Get<ParticleManager>().GetParticles(furniture.onBuyParticleName);
            if (particles != null)
            {
                particles.transform.position = furniture.transform.position;
                UtilScript.EndEmitAndDestroy(particles, 1, 1);
            }
            Singleton<MatchStatSender>.get.OnFurniturePlaced(level.levelData.name, furniture.name, -cost);
            CloseItemPanel(true);
            string dialog = level.GetDialogForCategory(furniture.name);
            if (dialog.IsNOTNullOrEmpty())
            {
                Dialogue.StartDialogue(dialog);
            }
            if (level.GetCategoriesToBuy().Count == 0)
            {
                FinishLevel();
            }
        }

        private void CloseItemPanel(bool showUI)
        {
            if (selected == null)
            {
                return;
            }
            selected = null;
            connector.HideItemPanel(showUI);
            level.EnableOutlines();
        }

        private void FinishLevel()
        {
            LevelRuntimeData data = level.levelData.data;
            if (data.isFinished)
            {
                return;
            }
            data.FinishLevel();
            Manager.Get<LevelManager>().UnlockNextLevel();
            finishedNow = true;
            if (level.finishLevelDialog.IsNOTNullOrEmpty())
            {
                Dialogue.StartDialogue(level.finishLevelDialog);
            }
        }
    }
}

/*
 * The main gameplay HUD. Init wires every button and the background touch catcher to callbacks
 * supplied by the gameplay state, then hides all children except the blende overlay until
 * AnimateStart brings them back. It also drives the periodic "Bump" on the minigame button, coin
 * and diamond gain effects, and switching between the HUD and the item chooser panel.
 */
using Common.GameUI;
using Common.Managers;
using Common.Managers.States.UI;
using System;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

namespace States {
    public class GameplayConnector : UIConnector {
        public Button minigameBtn;
        public Button runAIBtn;
        public Button runDialogButton;
        public Button toLevelChangeBtn;
        public Button openDevSettings;
        public Button clearDataBtn;
        public Button settings;

        public ItemChooserPanel itemPanel;

        public SimpleRepeatButton clickCatcher;
        public GameObject blende;

        public MultipleText levelText;
        public StreamCoinFx coinStreamFx;
        public StreamCoinFx diamondsFx;
        public GameObject coinTextHolder;
        public GameObject diamondTextHolder;
        public GameObject levelCompleted;
        public GameObject energyInfinite;
        public GameObject energyMax;
        public GameObject energyTimer;
        public ChestPanel chestPanel;

        public HardIndicator hardIndicator;

        /// <summary>
        /// Seconds between "Bump" triggers in AnimatePlay.
        /// </summary>
        public float intervalOfMinigameBump;

        /// <summary>
        /// The minigame action always receives false from the button, and level change always
        /// receives null.
        /// </summary>
        public void Init(Action<bool> minigameAction, Action runAI, Action runDialog, Action<LevelChooserStart> toLevelChange, Action onDownBackground, Action onMove, Action onClickAtBackground, Action<AnimatorStateInfo> onBlendeAnimation) {
            minigameBtn.AddClickListener(() => minigameAction(false));
            runAIBtn.AddClickListener(runAI);
            runDialogButton.AddClickListener(runDialog);
            toLevelChangeBtn.AddClickListener(() => toLevelChange(null));
            openDevSettings.AddClickListener(() => Manager.Get<StateMachineManager>().PushState<DevSettings>(null));
            clearDataBtn.AddClickListener(() => UtilScript.ClearThings());
            settings.AddClickListener(() => Manager.Get<StateMachineManager>().PushState<SettingsState>());
            // Finger down, stay and up on the background map to onDownBackground, onMove and
            // onClickAtBackground.
            clickCatcher.onFingerDown = finger => onDownBackground();
            clickCatcher.onFingerStay = finger => onMove();
            clickCatcher.onFingerUp = finger => onClickAtBackground();
            itemPanel.gameObject.SetActive(false);
            levelText.text = Manager.Get<MinigameManager>().GetLevelNumberToShow().ToString();
            // Hides the HUD content while blende is switched on below; AnimateStart later restores
            // the content.
            EnableChildren(false);
            chestPanel.Init();
            hardIndicator.Init();
            blende.SetActive(true);
            AnimatePlay();
        }

        /// <summary>
        /// Does nothing when the minigame button has no Animator in its children.
        /// </summary>
        public void AnimatePlay() {
            Animator animator = minigameBtn.GetComponentInChildren<Animator>();
            if (animator == null) {
                return;
            }
            animator.SetFloat("Speed", 0.5f);
            // With intervalOfMinigameBump set to 3, "Bump" fires at 3, 6, 9 seconds and so on.
            // AddTo stops the timer when this component is destroyed.
            Observable.Interval(TimeSpan.FromSeconds(intervalOfMinigameBump))
                .Subscribe(l => {
                    animator.SetTrigger("Bump");
                })
                .AddTo(this);
        }
        
        /// <summary>
        /// Blende is skipped, so its active state is controlled only by Init.
        /// </summary>
        public void EnableChildren(bool enable) {
            for (int i = 0; i < transform.childCount; i++) {
                if (blende.gameObject == transform.GetChild(i).gameObject) {
                    continue;
                }
                transform.GetChild(i).gameObject.SetActive(enable);
            }
        }

        public void AnimateStart() {
            EnableChildren(true);
            GetComponent<Animator>().SetTrigger("Show");
        }

        public void ActivateCoinFx() {
            coinStreamFx.Init(() => {
                // The counter animates from the balance before the last gain up to the current
                // balance. For example, a currency of 150 with a last gain of 50 counts from 100
                // to 150.
                CoinCounterAnimation.Animate(coinTextHolder, Manager.Get<CurrencyManager>().currency.Value - Manager.Get<CurrencyManager>().currencyLastGain, Manager.Get<CurrencyManager>().currency.Value);
                AudioAssistant.Shot("CoinFX");
            }, 0f);
        }

        /// <summary>
        /// Same as ActivateCoinFx, but for hard currency, passing 0.3f instead of 0f to Init.
        /// </summary>
        public void ActivateDiamondsFx() {
            diamondsFx.Init(() => {
                CoinCounterAnimation.Animate(diamondTextHolder, Manager.Get<CurrencyManager>().hardCurrency.Value - Manager.Get<CurrencyManager>().hardCurrencyLastGain, Manager.Get<CurrencyManager>().hardCurrency.Value);
                AudioAssistant.Shot("CoinFX");
            }, 0.3f);
        }

        /// <summary>
        /// Each call adds another observer, so calling it twice forwards every blende state entry
        /// twice.
        /// </summary>
        public void AddToObservableOnBlende(Action<AnimatorStateInfo> onBlendeAnimation) {
            blende.AddStateMachineObserableEnter(info => onBlendeAnimation(info.StateInfo));
        }

        /// <summary>
        /// Shows the item panel and hides the HUD at the same time.
        /// </summary>
        public void ShowItemPanel() {
            itemPanel.gameObject.SetActive(true);
            itemPanel.gameObject.GetComponent<Animator>().SetTrigger("Show");
            GetComponent<Animator>().SetTrigger("Hide");
        }

        /// <summary>
        /// Passing false keeps the HUD hidden after the panel closes.
        /// </summary>
        public void HideItemPanel(bool showUI = true) {
            itemPanel.gameObject.GetComponent<Animator>().SetTrigger("Hide");
            if (showUI) {
                AnimateStart();
            }
            // Rendered items are disabled whether or not the HUD is shown again.
            ItemsRender.get.DisableAll();
        }
    }
}

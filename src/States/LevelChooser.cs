/*
 * Runs the level-selection screen. On entry it finds the scene's LevelThingsContainer, wires the
 * connector's buttons and swipe callbacks, and applies the start parameter's level. It then
 * subscribes to the container's level-change streams so the labels, arrow buttons and play button
 * follow the camera. Swipes rotate the camera through the container; on release the state moves
 * one level, snaps back, or treats a short tap near the centre as entering the level. A static
 * flag limits purchase setup, the optional additive Match3 load and purchase logging to the first
 * entry.
 */
using System;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using Common.Utils;
using UnityEngine;
using UnityEngine.SceneManagement;
using Common.GameUI;
using UniRx;

namespace States
{
    public class LevelChooser : HomeDesignState<LevelChooserConnector>
    {
        /// <summary>
        /// Static, so it survives re-entering the state and the first-visit setup is not repeated.
        /// </summary>
        private static bool visited=false;
        private         LevelThingsContainer levelThings;
        public GameObject comeBackAnimation;
        GameObject cloudFx;
        /// <summary>
        /// Absolute tilt from GetMovedAngle at which swipe sensitivity falls to zero.
        /// </summary>
        public float maxMoveAngle = 8;

        /// <summary>
        /// Swipe multiplier at zero tilt. With maxMoveAngle 8 and a tilt of 4, t is 0.5 and the
        /// multiplier is 0.15.
        /// </summary>
        public float moveStrenght = 0.3f;
        private LevelChooserStart param;
        /// <summary>
        /// Blocks a second entry from the enter button and a tap happening together; cleared in
        /// StartState.
        /// </summary>
        private bool startedLevelEnter;

        /// <summary>
        /// Time.time at finger down; a release less than 0.2 s later counts as a tap.
        /// </summary>
        private float clickTime = 0;
        private bool moved = false;
        /// <summary>
        /// lastTouch is the per-frame drag base; firstTouch anchors the whole gesture's
        /// displacement, which is measured on release.
        /// </summary>
        private Vector2 lastTouch;
        private Vector2 firstTouch;

        /// <summary>
        /// Order matters here. FindCameraThings must precede anything touching levelThings, and the
        /// index override must precede levelThings.Init so Init starts on the requested level.
        /// Subscribe comes after Init.
        /// </summary>
        public override void StartState(StartParameter startParameter)
        {

            if (!visited)
            {
                AtFirstVisit();

            }

            base.StartState(startParameter);
            FindCameraThings();
            InitButtons();

            param = startParameter as LevelChooserStart;
            // A negative levelToStart keeps the container's own current index.
            if (param != null && param.levelToStart >= 0)
                levelThings.currentIndex = param.levelToStart;
            


            levelThings.Init();
            SetCurrentText();
            CheckButtons();
            Subscribe();
            connector.GetComponent<Animator>().SetTrigger("Show");
            levelThings.cameraController.ActivateMotor(0);
            // Reset so that a returning visit can enter a level again.
            startedLevelEnter = false;
            CreateCloudFx();
            SetCurrentColor();
            RunTutorial();
            GoToLevelAtStart();
            AudioAssistant.PlayTrack("LevelSelect");

                        if (!visited)
            {
                AtFirstVisit();

            }

        }

        /// <summary>
        /// visited is set before the purchase and scene-load calls, so a failure in them is not
        /// retried on a later entry.
        /// </summary>
        private void AtFirstVisit()
        {


            Debug.LogError(Time.realtimeSinceStartup+"------------- start time ---------------");

            visited = true;

            UtilScript.InitIAPManager();

            TryToLoadMatch3();

            Manager.Get<FacebookManager>().logIAP = true;
            Manager.Get<FacebookManager>().LogIAP();
        }

        private void TryToLoadMatch3()
        {
            bool shouldLoadMatch3 = UtilScript.ShouldLoadMatch3();

            if (shouldLoadMatch3)
            {

                // The additive load keeps the current scene open; AddTo ties the progress
                // subscription to this component's lifetime.
                SceneManager.LoadSceneAsync("Match3", LoadSceneMode.Additive)
                    .AsObservable()
                    .Subscribe(f =>
                    {
                        Debug.LogError(f.isDone);
                        
                    }).AddTo(this);
            }
        }

        /// <summary>
        /// Converts the absolute target into a relative step for GoToNear: with current index 2 and
        /// levelToGo 5, dif is 3.
        /// </summary>
        private void GoToLevelAtStart()
        {
            if (param != null)
                if (param.levelToGo >= 0)
                {
                    int dif = param.levelToGo - levelThings.currentIndex;
                    levelThings.GoToNear(dif);
                    levelThings.EnableLock(param.levelToGo, false, true, 2);
                }
        }

        /// <summary>
        /// The funnel event is raised on every entry; the scaling step and StepProgress run only
        /// while the tutorial allows the AnimateEnter step.
        /// </summary>
        private void RunTutorial()
        {
            HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.GAME_LOADED.ToString());
            TutorialManager tut = Manager.Get<TutorialManager>();
            if (!tut.CanRunStep(TutorialEnum.AnimateEnter)) return;

            tut.ScaleObject(connector.enterLevel.gameObject,Vector3.one*0.07f,Vector3.one*3 );

            tut.StepProgress();


            
        }

        /// <summary>
        /// Fog and the skybox material's "_Color" and "_Color2" come from the LevelData at the
        /// current index.
        /// </summary>
        private void SetCurrentColor()
        {
            LevelData lvl = Manager.Get<LevelManager>().GetLevel(levelThings.currentIndex);
            RenderSettings.fogColor = lvl.fogColor;
            RenderSettings.skybox.SetColor("_Color2", lvl.sky2);
            RenderSettings.skybox.SetColor("_Color", lvl.sky1);
        }

        /// <summary>
        /// Parenting to the level camera makes the clouds move with it. The template transform's
        /// world position and rotation are used as local offsets.
        /// </summary>
        private void CreateCloudFx()
        {
            cloudFx = Manager.Get<ParticleManager>().GetParticles("CloudFx");
            Transform t = Manager.Get<ParticleManager>().GetTransform("CloudFx") ;
            cloudFx.transform.parent = levelThings.levelCamera.transform;
            cloudFx.transform.localPosition = t.position;
            cloudFx.transform.localRotation = t.rotation;
            cloudFx.transform.localScale = t.localScale;
        }

        public override string GetName()
        {
            return "LevelChooser";
        }

        /// <summary>
        /// Start of a change disables the arrows and hides the panel. The midpoint refreshes text
        /// and the play button. The end re-enables the arrows within bounds. AddTo disposes all
        /// three subscriptions with this component.
        /// </summary>
        private void Subscribe()
        {
            levelThings.changeLevelStartedEvent.Subscribe(g => { OnStartLevelChange(); }).AddTo(this);
            levelThings.levelChangedEvent.Subscribe(l => { OnLevelChangedEvent(l); }).AddTo(this);
            levelThings.levelChangeMiddle.Subscribe(l=> { OnLevelChagedMiddle(l); }).AddTo(this);
        }

        private void FindCameraThings()
        {
            levelThings = FindObjectOfType<LevelThingsContainer>();
        }

        /// <summary>
        /// Exits on a locked level or an entry already under way. The clouds are detached from the
        /// camera so later camera motion doesn't carry them. Emission stops, and they are destroyed
        /// 1.5 s later so live particles can fade.
        /// </summary>
        private void StartLevel()
        {
            if (!IsCurrentLevelUnlocked()) return;

            if (startedLevelEnter)
                return;


            startedLevelEnter = true;

            HomeDesignFunnel.Instance.RaiseFunnelEvent(HomeDesignFunnelType.ENTER_FIRST_HOUSE_SELECTED.ToString());

            DisableChangeLevelButtons();
            connector.GetComponent<Animator>().SetTrigger("Hide");
            levelThings.StartLevel();
            cloudFx.transform.parent = null;
            cloudFx.GetComponent<ParticleSystem>().Stop();
            UniRx.Observable.Timer(TimeSpan.FromMilliseconds(1500)).Subscribe(l => { DestroyUtil.DestroyIfNotNull(cloudFx); });
        }

        /// <summary>
        /// Runs mid-transition, so the new title and play-button state appear as the panel shows
        /// again.
        /// </summary>
        private void OnLevelChagedMiddle(LevelData levelData)
        {
            SetCurrentText();
            connector.descriptionPanelAnimator.SetTrigger("Show");
            bool unlocked = IsCurrentLevelUnlocked();
            connector.enterLevel.interactable = unlocked;
            connector.enterLevel.image.color = GetPlayButtonColor(unlocked);
            connector.playText.color = GetPlayButtonText(unlocked);
        }

        /// <summary>
        /// Reads the container's active level rather than currentIndex.
        /// </summary>
        private bool IsCurrentLevelUnlocked()
        {
            return levelThings.GetActiveLevel().levelData.InUnlocked();
        }

        /// <summary>
        /// The disabled state shares one grey with the button background; the fixed strings always
        /// parse, so the ignored result is safe to drop.
        /// </summary>
        private Color GetPlayButtonText(bool enabled)
        {
            Color c;
            ColorUtility.TryParseHtmlString(enabled ? "#000000ff" : "#aaaaaa99", out c);
            return c;
        }

        private Color GetPlayButtonColor(bool enabled)
        {
            Color c;
            ColorUtility.TryParseHtmlString(enabled ? "#85DA29FF" : "#aaaaaa99", out c);
            return c;
        }

        private void OnLevelChangedEvent(LevelData levelData)
        {
            CheckButtons();
        }

        private void OnStartLevelChange()
        {
            DisableChangeLevelButtons();
            connector.descriptionPanelAnimator.SetTrigger("Hide");
        }

        private void SetCurrentText()
        {
            connector.SetLevel(Manager.Get<LevelManager>().GetLevel(levelThings.currentIndex));
        }

        /// <summary>
        /// Swipe callbacks are assigned and replace earlier ones.
        /// </summary>
        private void InitButtons()
        {
            connector.nextLevel.AddClickListener(() => { levelThings.GoToNear(1); });
            connector.previousLevel.AddClickListener(() => { levelThings.GoToNear(-1); });
            connector.enterLevel.AddClickListener(StartLevel);
            connector.reset.AddClickListener(Reset);
            connector.unlock.AddClickListener(Unlock);
            connector.skipTutorial.AddClickListener(SkipTutorial);
            connector.restoreTut.AddClickListener(RestoreTutorial);
            connector.swipeButton.onFingerDown = (fId) => { OnSwipeStart(); };
            connector.swipeButton.onFingerUp = (fId) => { OnSwipeEnd(); };
            connector.swipeButton.onFingerStay = fId => { OnSwipeUpdate(); };
        }

        private void Reset()
        {
            Manager.Get<LevelManager>().Reset();

        }

        private void Unlock()
        {
            Manager.Get<LevelManager>().UnlockAll();
        }

        private void SkipTutorial()
        {
            Manager.Get<TutorialManager>().Skip();
        }

        /// <summary>
        /// Clears level progress and the tutorial together.
        /// </summary>
        private void RestoreTutorial()
        {
            Manager.Get<LevelManager>().Reset();
            Manager.Get<TutorialManager>().Clear();
        }


        private void DisableChangeLevelButtons()
        {
            connector.previousLevel.interactable = connector.nextLevel.interactable = false;
        }


        bool CanGoToPrevious()
        {
            return levelThings.currentIndex > 0;
        }

        /// <summary>
        /// Valid indices are 0 to count-1: with 5 levels, next is allowed from indices 0 to 3.
        /// </summary>
        bool CanGoToNext()
        {
            return levelThings.currentIndex < Manager.Get<LevelManager>().GetLevelCount()-1;
        }
        private void CheckButtons()
        {
            connector.previousLevel.interactable = CanGoToPrevious();
            connector.nextLevel.interactable = CanGoToNext();
        }

        /// <summary>
        /// Destroying comeBackAnimation cancels a running snap-back so the finger takes over.
        /// </summary>
        public void OnSwipeStart()
        {
            clickTime = Time.time;
            firstTouch = lastTouch = InputInfo.ConstructInputInfo().inScreenPos;
            DestroyUtil.DestroyIfNotNull(comeBackAnimation);
            
        }


        /// <summary>
        /// Ignored while the container is animating. The drag uses only the horizontal delta since
        /// the last frame, negated: a 0.1 move with a multiplier of 0.3 changes the angle by -0.03.
        /// </summary>
        private void OnSwipeUpdate()
        {
            if (levelThings.IsDurningAnimation()) return;

            var inputInfo = InputInfo.ConstructInputInfo();


            var newTouch = inputInfo.inScreenPos;
            var offset = newTouch - lastTouch;

            lastTouch = newTouch;

            //если сильно наклонино в любой сторонудвигаемся медленней 
            float t = Mathf.InverseLerp(0, maxMoveAngle, Mathf.Abs(levelThings.GetMovedAngle()));
            // InverseLerp clamps, so at or beyond maxMoveAngle the multiplier is 0 and dragging
            // stops turning the camera.
            float k = Mathf.Lerp(moveStrenght, 0, t);

            levelThings.ChangeCameraAngle(-offset.x * k);
            moved = true;
            lastTouch = newTouch;
        }

        /// <summary>
        /// ReturnToPositionOrGo runs first; if it changed level, the tap test is skipped. Otherwise
        /// a snap-back has started, and a short tap inside the 0.3–0.7 box on both axes enters the
        /// level.
        /// </summary>
        public void OnSwipeEnd()
        {
            bool pushed = Time.time - clickTime < 0.2f; 


            var inputInfo = InputInfo.ConstructInputInfo();

            
            var screenPos = inputInfo.inScreenPos;

            if (ReturnToPositionOrGo()) return;


            if (pushed && screenPos.x > 0.3f && screenPos.x < 0.7f && screenPos.y > 0.3f && screenPos.y < 0.7f)
            {
                StartLevel();
            }
        }

        /// <summary>
        /// Eases the camera from its real angle to the nearest valid one over 0.5 s, then commits
        /// it with ChangeCameraAngleValid. The animation object is kept so a new touch can cancel
        /// it.
        /// </summary>
        void ReturnToValidPosition()
        {


            float from = levelThings.GetCurrentRealAngle();
            float to = levelThings.GetCurrentValidAngle();

            comeBackAnimation = FloatAnimator.CreateNewAnimation(
                v => { levelThings.SetCameraAngle(Mathf.Lerp(from, to, v)); },
                0,
                1,
                0.5f,
                () => { levelThings.ChangeCameraAngleValid(); },
                false,
                EaseType.InOutQuad);
        }

        /// <summary>
        /// Returns true only when a level move started. Example: touch at x 0.6, release at 0.3
        /// gives an offset of -0.3, so dir is 1 and it goes to the next level if one exists. At a
        /// bound it falls through to the snap-back.
        /// </summary>
        bool ReturnToPositionOrGo()
        {
            var inputInfo = InputInfo.ConstructInputInfo();
                
            var screenPos = inputInfo.inScreenPos;
            var offset = screenPos - firstTouch;

            if (Mathf.Abs(offset.x) > 0.2f)
            {
                int dir = -(int) Mathf.Sign(offset.x);

                bool leftMove = dir < 0 && CanGoToPrevious();
                bool rightMove = dir > 0 && CanGoToNext();

                if (leftMove || rightMove)
                {
                    levelThings.GoToNear(dir);
                    return true;
                }
            }
            ReturnToValidPosition();
            return false;
        }
    }
}

/*
 * Builds the whole game scene from code in one call, from the server URL it is given. It sets up a
 * camera rig and canvas, the houses' ring with its level camera, the item-preview cameras, the
 * match-three engine object, and a managers object holding every manager plus a state machine with
 * one child per state. The preview, level and managers roots are kept inactive while their fields
 * are filled. Unity defers Awake until an object becomes active, so those components see their
 * references set once the root is switched on. Each state's prefab path reaches its
 * uiPrefabResource field by reflection.
 */
using System.Collections.Generic;
using com.ootii.Cameras;
using Common.Managers;
using Common.Managers.States;
using States;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Yurowm.GameCore;

namespace Host
{
    /// <summary>
    /// The main scene, built in code: what Unity's player would load from the scene file, with the
    /// inspector values that the game's code reads.
    /// </summary>
    public static class MainScene
    {
        public static void Build(string serverUrl)
        {
            RenderSettings.skybox = new Material((Shader) null);

            var rig = new GameObject("CameraRig");
            var mainCamera = new GameObject("Main Camera", typeof(Camera), typeof(GameCamera));
            // The tag is what lets Camera.main and tag lookups find this camera.
            mainCamera.tag = "MainCamera";
            mainCamera.transform.SetParent(rig.transform);

            var canvas = new GameObject("Canvas", typeof(RectTransform), typeof(Canvas));
            // Unity uses a canvas's world camera in its camera and world-space render modes, so
            // the UI is tied to the main camera here.
            canvas.GetComponent<Canvas>().worldCamera = mainCamera.GetComponent<Camera>();

            // The ring is built before the managers because LevelManager takes the returned
            // container as its levelThings.
            var levelThings = BuildLevelThings();
            // The item panel's previews: one camera for each variant button, away from the houses.
            var itemsRender = new GameObject("ItemsRender");
            // Held inactive so ItemsRender's setup runs only after its cameras array has been
            // assigned.
            itemsRender.SetActive(false);
            itemsRender.transform.position = new Vector3(0, -100, 0);
            var itemCameras = new Camera[3];
            for (int i = 0; i < itemCameras.Length; i++)
            {
                itemCameras[i] = new GameObject("ItemCamera" + i, typeof(Camera)).GetComponent<Camera>();
                itemCameras[i].transform.SetParent(itemsRender.transform, false);
                // Local x of i * 10 puts the three cameras at 0, 10 and 20 along the row.
                itemCameras[i].transform.localPosition = new Vector3(i * 10, 0, 0);
            }
            itemsRender.AddComponent<ItemsRender>().cameras = itemCameras;
            itemsRender.SetActive(true);

            // The engine's assistants go on one object that is active from the start, so each one
            // wakes as it is added.
            var engine = new GameObject("MatchThree");
            engine.AddComponent<FieldAssistant>();
            engine.AddComponent<BoosterAssistant>();
            engine.AddComponent<ControlAssistant>();
            engine.AddComponent<LevelAssistant>();
            engine.AddComponent<SessionAssistant>();
            engine.AddComponent<AudioAssistant>();
            engine.AddComponent<LocalizationAssistant>();
            engine.AddComponent<Online>();

            var managers = new GameObject("Managers");
            // Inactive until the end of Build, so no manager or state wakes before all fields
            // below are filled.
            managers.SetActive(false);
            managers.AddComponent<ManagersContainer>();
            // The URL passed to Build ends up here and nowhere else in the scene.
            managers.AddComponent<ConnectionInfoManager>().homeURL = serverUrl;
            // The component's translations map is indexed straight away, one dictionary per
            // language.
            var translations = managers.AddComponent<TranslationsManager>().translations;
            translations[SystemLanguage.English] = new Dictionary<string, string>
            {
                { "house.cottage.title", "Seaside Cottage" },
                { "house.cottage.description", "A small cottage by the sea, waiting for its furniture." },
                { "house.villa.title", "Hillside Villa" },
                { "house.villa.description", "A bright villa among the vineyards." },
                { "settings.language.english", "English" },
                { "settings.language.german", "Deutsch" }
            };
            // German starts as a copy of the English table, so all six English keys show English
            // text, plus one key of its own, seven in all. Later changes to the English dictionary
            // do not reach the copy.
            translations[SystemLanguage.German] = new Dictionary<string, string>(translations[SystemLanguage.English]) { ["settings.header"] = "EINSTELLUNGEN" };
            managers.AddComponent<ColorManager>();
            managers.AddComponent<CanvasManager>().canvas = canvas.GetComponent<Canvas>();
            managers.AddComponent<FacebookManager>();
            managers.AddComponent<FeedbackManager>();
            managers.AddComponent<LocalNotificationsManager>();
            managers.AddComponent<StatsManager>();
            managers.AddComponent<ModelManager>();
            managers.AddComponent<IAPManager>();
            managers.AddComponent<PlayerDataManager>();
            managers.AddComponent<LevelDownloadManager>();
            // The same TextOverlay asset is loaded again for the overlay manager further down.
            managers.AddComponent<CurrencyManager>().textOverlayContent = Resources.Load<Common.Utils.TextOverlayContent>("UI/TextOverlay");
            managers.AddComponent<EnergyManager>();
            var boosters = managers.AddComponent<BoosterManager>();
            // Booster names pair by index with enabledLevel: CrossBooster with 3, GloveBooster
            // with 1, ObjectSwapBooster with 5, TransmogrifyBooster with 8.
            boosters.boosterName = new List<string> { "CrossBooster", "GloveBooster", "ObjectSwapBooster", "TransmogrifyBooster" };
            boosters.enabledLevel = new List<int> { 3, 1, 5, 8 };
            // Loaded in name order, so index i means the same booster in all three lists; a
            // missing asset leaves null at its index.
            boosters.listOfBoosters = boosters.boosterName.ConvertAll(LoadBooster);
            // The passive boosters pair by index with passiveBoostersEnabledLevel: PearlBooster
            // with 2, SurpriseBooster with 4.
            boosters.listOfPassiveBoosters = new List<IBooster> { LoadBooster("PearlBooster"), LoadBooster("SurpriseBooster") };
            boosters.passiveBoostersEnabledLevel = new List<int> { 2, 4 };
            // The chained assignment gives both shop fields one and the same prefab.
            boosters.boosterShopPrefab = boosters.passiveBoosterShopPrefab = Resources.Load<GameObject>("UI/BoosterShop");
            boosters.levelNotEnoughPrefab = Resources.Load<GameObject>("UI/LevelNotEnough");
            var content = managers.AddComponent<ContentManager>();
            content.popupHeader = Resources.Load<GameObject>("UI/HardHeader");
            content.contentItems = new List<string>
            {
                "Content/BuyBooster", "Content/Goal", "Content/PassiveBoosters", "Content/OutOfMoves",
                "Content/OutOfEnergy", "Content/ExitLevel", "Content/NoDiamonds", "Content/NoConnection",
                "Content/WinCoins", "Content/WinCurrency"
            };
            managers.AddComponent<DialogueManager>().dialoguePrefab = Resources.Load<GameObject>("UI/Dialogue");
            // The board contents that level designs name, and the graphic versions that shelves,
            // generators and flowers take by their design's sprite index.
            foreach (var chip in new[] { "LightBulb", "Shelf2x2", "Shelf3x3", "SmallGenerator", "Flower", "ColoredFlower", "Paint" })
                Content.Register(Resources.Load<GameObject>("Chips/" + chip));
            var versions = managers.AddComponent<GraphicVersionManager>();
            // Index 0 is ShelfPieces4 and index 1 is ShelfPieces9, the numbers a design's sprite
            // index selects between.
            versions.shelfVersion = new List<GameObject> { Resources.Load<GameObject>("Chips/ShelfPieces4"), Resources.Load<GameObject>("Chips/ShelfPieces9") };
            versions.sandwichVersions = new List<GameObject> { Resources.Load<GameObject>("Chips/FlowerLayers") };
            versions.generatorVersion = new List<Sprite> { Resources.Load<Sprite>("Art/Generator") };
            var levels = managers.AddComponent<LevelManager>();
            levels.levelThings = levelThings;
            // The house list comes from one ResourcesList asset rather than from a list built
            // here.
            levels.levelsToLoad = Resources.Load<ResourcesList>("Houses/Houses");
            managers.AddComponent<MinigameManager>();
            managers.AddComponent<ChestManager>();
            managers.AddComponent<OneSignalManager>().appId = "stand-in";
            managers.AddComponent<ParticleManager>().possibleParticles = new List<GameObject>
            {
                Resources.Load<GameObject>("Particles/CloudFx")
            };
            // The fallback difficulty: named normal, min 0, max 1, bombs 0.05.
            managers.AddComponent<PlayerSkillManager>().defaultDifficulty = new Difficulty { name = "normal", min = 0, max = 1, bombs = 0.05f };
            managers.AddComponent<RateUsManager>();
            managers.AddComponent<TutorialManager>();
            // Short messages over everything, on a canvas of their own inside the main one.
            var overlays = managers.AddComponent<OverlayManager>();
            overlays.overlayCanvas = new GameObject("OverlayCanvas", typeof(RectTransform), typeof(Canvas)).GetComponent<Canvas>();
            // The overlay canvas is parented under the main one so it sits in the same UI tree.
            overlays.overlayCanvas.transform.SetParent(canvas.transform);
            overlays.textOverlayContent = Resources.Load<Common.Utils.TextOverlayContent>("UI/TextOverlay");
            overlays.hardCurrencyOverlayContent = Resources.Load<Common.Utils.HardCurrencyOverlayContent>("UI/HardCurrencyOverlay");
            managers.AddComponent<AppsFlyerManager>();

            // StateMachineManager is added while this object is still active at the scene root, so
            // it wakes before it moves under the inactive managers. The state objects below are
            // parented first and only then get their components.
            var stateMachine = new GameObject("StateMachine", typeof(StateMachineManager));
            stateMachine.transform.SetParent(managers.transform);
            // States become children in the order they are added here.
            AddState<InitialLoading>(stateMachine, "UI/InitialLoading");
            AddState<PolicyPopupState>(stateMachine, "UI/PolicyPopup");
            AddState<LevelChooser>(stateMachine, "UI/LevelChooser");
            AddState<Gameplay>(stateMachine, "UI/Gameplay");
            AddState<DevSettings>(stateMachine, "UI/DevSettings");
            // GenericPopup's single prefab field is left null; its paths are set in prefabsPaths
            // instead.
            var popup = AddState<GenericPopup>(stateMachine, null);
            // Popup type 1 (the out-of-energy and out-of-moves offers) uses the same prefab.
            popup.prefabsPaths = new List<string> { "UI/GenericPopup", "UI/GenericPopup" };
            // These two ribbon colours are reused as the color manager's normal and red entries.
            popup.ribbonPink = new Color(1f, 0.44f, 0.68f);
            popup.ribbonRed = new Color(0.9f, 0.2f, 0.2f);
            // The minigame and its states.
            AddState<PassiveBoostersPopup>(stateMachine, "UI/PassiveBoostersPopup");
            AddState<Minigame>(stateMachine, "UI/Minigame");
            AddState<EndGame>(stateMachine, "UI/EndGame");
            // One blank hint for each kind of hint.
            AddState<HintLoading>(stateMachine, "UI/HintLoading").hints = new List<GameObject>(System.Array.ConvertAll(System.Enum.GetNames(typeof(HintEnum)), n => Resources.Load<GameObject>("UI/Hints/" + n)));
            Content.Register(Resources.Load<GameObject>("UI/TargetCounter"));
            // The name-to-colour map belongs to the ColorManager added earlier; entries are set by
            // key, so a repeated key overwrites.
            var colors = managers.GetComponent<ColorManager>()._name2Color;
            colors["normal"] = popup.ribbonPink;
            colors["hard"] = new Color(0.55f, 0.3f, 0.85f);
            colors["red"] = popup.ribbonRed;
            colors["font_white"] = Color.white;
            colors["panelSelectedColor"] = new Color(1f, 0.85f, 0.3f);
            colors["panelDeselectedColor"] = Color.white;
            // The shops, settings and popups.
            var settings = AddState<SettingsState>(stateMachine, "UI/Settings");
            settings.soundOnSprite = Resources.Load<Sprite>("Art/SoundOn");
            settings.soundOffSprite = Resources.Load<Sprite>("Art/SoundOff");
            var language = AddState<ChangeLanguageState>(stateMachine, "UI/ChangeLanguage");
            language.languagePrefab = Resources.Load<GameObject>("UI/Language");
            language.enabledLanguages = new[] { SystemLanguage.English, SystemLanguage.German };
            // Flags follow enabledLanguages by index, and the enum's name builds the path: English
            // loads Art/FlagEnglish, German loads Art/FlagGerman.
            language.flags = System.Array.ConvertAll(language.enabledLanguages, l => Resources.Load<Sprite>("Art/Flag" + l));
            AddState<FeedbackState>(stateMachine, "UI/Feedback");
            AddState<Shop>(stateMachine, "UI/Shop");
            // Shop and SmallShop share the same UI/Shop prefab.
            AddState<SmallShop>(stateMachine, "UI/Shop");
            AddState<HPShop>(stateMachine, "UI/HPShop");
            AddState<ChestPopup>(stateMachine, "UI/ChestPopup");
            AddState<RateUsState>(stateMachine, "UI/RateUs");
            AddState<WatchAd>(stateMachine, "");

            // Activating the root now wakes every manager and every state object under it, in one
            // go with all fields already set.
            managers.SetActive(true);
            // UtilScript is created only after the managers are live.
            new GameObject("UtilScript", typeof(UtilScript));
        }

        /// <summary>
        /// The name becomes a path under Boosters, so CrossBooster loads Boosters/CrossBooster;
        /// Resources.Load gives null when no asset is there.
        /// </summary>
        static IBooster LoadBooster(string name)
        {
            return Resources.Load<IBooster>("Boosters/" + name);
        }

        /// <summary>
        /// Makes a child of the state machine named after T and adds T to it. T must have a public
        /// instance field uiPrefabResource that accepts a string, or GetField returns null and
        /// SetValue throws.
        /// </summary>
        static T AddState<T>(GameObject stateMachine, string prefab) where T : MonoBehaviour
        {
            var state = new GameObject(typeof(T).Name);
            state.transform.SetParent(stateMachine.transform);
            var component = state.AddComponent<T>();
            typeof(T).GetField("uiPrefabResource").SetValue(component, prefab);
            return component;
        }

        // The houses' ring with its camera; the camera's controller flies into a house and reports
        // the end of each motor to the container, as the scene's event binding does.
        static LevelThingsContainer BuildLevelThings()
        {
            var root = new GameObject("LevelThings");
            // Kept inactive until the controller and container are wired, so their setup sees the
            // finished references.
            root.SetActive(false);
            var container = root.AddComponent<LevelThingsContainer>();
            var camera = new GameObject("LevelCamera", typeof(Camera), typeof(ColorCorrectionLut2D));
            camera.transform.SetParent(root.transform);
            var controller = camera.AddComponent<CameraController>();
            // Motor order matters: Chooser is index 0, LevelEnter index 1, Level index 2.
            controller.Motors.Add(new FixedMotor { Name = "Chooser", Anchor = root.transform });
            // ActivateMotorIndex 2 points at the Level motor added on the next line, so reordering
            // the Adds changes which motor follows the spline.
            controller.Motors.Add(new SplineMotor { Name = "LevelEnter", ActivateMotorIndex = 2 });
            controller.Motors.Add(new FixedMotor { Name = "Level" });
            // Each motor's deactivation is passed to the container's OnMotorEnd.
            controller.MotorDeactivatedEvent.AddListener(container.OnMotorEnd);
            container.levelCamera = camera.GetComponent<Camera>();
            container.cameraController = controller;
            root.SetActive(true);
            return container;
        }
    }
}

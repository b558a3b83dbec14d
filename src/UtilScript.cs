using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using BE;
using Stats;
using UniRx;
using Common.Managers;
using Common.Managers.StateMachine.BoosterAds;
using Common.Managers.IAP;
using TMPro;
using System.Linq;
using Analytic;
using States;
using Assets.Common.Managers.InstanceManagerFolder;
using Common.Managers.States;
using Common.Main.MergingBoosterSystem;
using Common.Managers.StateMachine.Energy;
using Common.Managers.StateMachine.Rating;
using Common.Module.RatingModule;
using Common.Scripts.TutorialParts;
using Yurowm.GameCore;
#if UNITY_PURCHASING
using UnityEngine.Purchasing;
#endif

public class UtilScript : MonoBehaviourSingleton<UtilScript>
{
    const string SAVED_STATE_NAME = "SAVED_STATE_NAME";

    public bool showScoreText;

    static bool iapInited = false;
    static bool checkInProgress = false;

    string _state
    {
        get
        {
            return PlayerPrefs.GetString(SAVED_STATE_NAME, string.Empty);
        }
        set
        {
            PlayerPrefs.SetString(SAVED_STATE_NAME, value);
        }
    }

    public Subject<bool> touchRealase = new Subject<bool>();
    public IObservable<bool> onTouchRealase
    {
        get
        {
            return touchRealase.AsObservable<bool>();
        }
    }

    public void TouchReleaseEvent()
    {
        touchRealase.OnNext(true);
    }

    void Start()
    {
        Common.Managers.Manager.Get<StateMachineManager>().SetState<InitialLoading>();
        
        bool loadMatch3 = true;
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name.Equals("Match3")) loadMatch3 = false;
        }
        Shader.WarmupAllShaders();
    }

    void Update()
    {
        TouchReleaseCheck();
    }

    public void OnChangeState(string data)
    {
        if (string.IsNullOrEmpty(data)) return;
    }

    public static bool ShouldLoadMatch3()
    {
        bool loadMatch3 = true;
        for (int i = 0; i < UnityEngine.SceneManagement.SceneManager.sceneCount; i++)
        {
            if (UnityEngine.SceneManagement.SceneManager.GetSceneAt(i).name.Equals("Match3")) loadMatch3 = false;
        }

        return loadMatch3;
    }
    
    public static void EndEmitAndDestroy(GameObject obj, float timeToRun, float timeToDestroy)
    {
        Observable.Timer(TimeSpan.FromSeconds(timeToRun)).Subscribe((t) =>
        {

            ParticleSystem[] particles =  obj.GetComponentsInChildren<ParticleSystem>();
            foreach(ParticleSystem part in particles)
                part.Stop();

            Observable.Timer(TimeSpan.FromSeconds(timeToDestroy)).Subscribe((l) =>
            {
                DestroyUtil.DestroyIfNotNull(obj);
            }).AddTo(obj);
        }).AddTo(obj);

    }

    public static void InitIAPManager()
    {
        if (iapInited)
            return;
        iapInited = true;
        if (!Common.Managers.Manager.Contains<RemoteValidationIAPManager>())
            return;
        var iap = Common.Managers.Manager.Get<RemoteValidationIAPManager>();
        iap.SetIapGameId(string.Empty);
        iap.additionalData.AddRange(Common.Managers.Manager.Get<ModelManager>().iap.GetProductsInfo());
        iap.onInitialization += OnIAPInitialization;
        iap.StartInitCoroutine();
    }

    static void OnIAPInitialization(object sender, AbstractIAPManager.InitializationEvent initEvent)
    {
        var iap = Common.Managers.Manager.Get<RemoteValidationIAPManager>();
        if (!checkInProgress)
        {
            CheckIfIAPAreValid();
        }
    }

    public static bool AreIAPValid()
    {
        var iap = Common.Managers.Manager.Get<RemoteValidationIAPManager>();
        if (iap.productsList == null || iap.productsList.Count < 3)
            return false;
        return !string.IsNullOrEmpty(iap.GetProductPrice(iap.productsList[1].ID));
    }

    static void CheckIfIAPAreValid()
    {
        checkInProgress = true;
        var iap = Common.Managers.Manager.Get<RemoteValidationIAPManager>();
        bool res = AreIAPValid();
        if (!res)
        {
            iap.RefreshCurrentProducts(
                () => Debug.Log("Refreshed succesfully"), 
                (reason) => Debug.LogError(reason));
        }

        int time = res ? 300 : 30;
        Observable.Timer(TimeSpan.FromSeconds(time)).Subscribe(l =>
        {
            CheckIfIAPAreValid();
        }).AddTo(CorutineProvider.instance);

        Debug.LogWarningFormat("IAP seem to be {0}. Next check in {1} sec.", res ? "valid" : "invalid", time);
    }

    static void TryToReinitIIAP()
    {
        var iap = Common.Managers.Manager.Get<RemoteValidationIAPManager>();
        if (iap.IsInitialized())
        {
        }
    }

    public static void ClearThings()
    {
        Common.Managers.Manager.Get<CurrencyManager>().Clear();
        Common.Managers.Manager.Get<BoosterManager>().Clear();
        Common.Managers.Manager.Get<EnergyManager>().Clear();
    }

    public static void TryToInitChest()
    {
        if (Common.Managers.Manager.Get<ModelManager>().modelDownloaded && MonoBehaviourAssistant<BoosterAssistant>.main != null)
        {
            Common.Managers.Manager.Get<ChestManager>().LoadData();
        }
        else
        {
            Observable.Timer(TimeSpan.FromSeconds(0.2f)).Subscribe(l =>
            {
                TryToInitChest();
            }).AddTo(CorutineProvider.instance);
        }
    }

    void TouchReleaseCheck()
    {
        if (Input.GetMouseButtonUp(0))
        {
            touchRealase.OnNext(true);
        }
        else
        {
            var touchEnded = false;
            for(var i = 0; i < Input.touches.Length; i++)
            {
                touchEnded = Input.touches[i].phase == TouchPhase.Ended;
                if(touchEnded)
                {
                    break;
                }
            }

            if(touchEnded)
            {
                touchRealase.OnNext(true);
            }
        }
    }
}

/*
 * Builds the game's set of remote-setting modules and refreshes the downloaded model about once a
 * day. ConstructModelModules creates every module and stores the ones the game reads directly in
 * public fields. After each download, ModelDownloaded stores the time of the next refresh in
 * PlayerPrefs. A timer that fires every ten minutes compares the current time with that stored
 * time and starts a new download once it has passed.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Common.Utils;
using Tapjoy;
using UniRx;
using UnityEngine;

public class ModelManager : AbstractModelManager
{
    public const string KEY_TIMESTAMP_SAVE = "KEY_TIMESTAMP_SAVE";
    
    public TimeBasedRateUsReminderModule timeBasedRateUs;
    public GlobalBannerModule globalBanner;
    public SeeOtherGamesModule sog;
    public AdsFreeModule adsFree;
    public IOSAppURLModule iOSAppURL;
    
    public CurrencyModel currency;
    public EnergyModel energy;
    public ItemModel items;
    public MinigameModel minigame;
    public IAPModel iap;
    public LevelsModel levels;
    public ChestModel chest;
    public PlayerSkillModel skill;
    public PassiveBoostersModel passiveBoosters;
    public RateUsModel rateUs;
    
    public bool shouldRefreshModel = false;
    /// <summary>
    /// Refresh interval in seconds: 60 * 60 * 24 = 86400, one day.
    /// </summary>
    public int refreshTime = 60 * 60 * 24;

    public double timeToRefresh {
        get {
            // Stored as a string; with no saved value it is 0, so the first check always finds a
            // refresh due.
            return double.Parse(PlayerPrefs.GetString(KEY_TIMESTAMP_SAVE, "0"));
        }
    }

    public void SetRefreshTime() {
        // For example, a timestamp of 1000 saves 87400 as the time of the next refresh.
        PlayerPrefs.SetString(KEY_TIMESTAMP_SAVE, (Misc.GetTimeStampDouble() + refreshTime).ToString());
    }

    protected override int modelVersion
    {
        get { return 0; }
    }

    public override void Init()
    {
        base.Init();

        // Checks every 600 seconds; AddTo ties the subscription to this component's GameObject so
        // it is disposed with it.
        Observable.Interval(TimeSpan.FromSeconds(600))
            .Subscribe((l => CheckModelDownloaded()))
            .AddTo(this);
    }

    void CheckModelDownloaded()
    {
        if (timeToRefresh < Misc.GetTimeStampDouble()) {
            StopCoroutinesAndDownload();
        }
    }

    public override bool ModelCheck()
    {
        return true;
    }

    protected override List<ModelModule> ConstructModelModules()
    {
        // Each assignment inside the initializer stores a module in its field while also adding it
        // to the list; the Tapjoy and ad waterfall modules are kept only in the list.
        List<ModelModule> modules = new List<ModelModule>
        {
            (timeBasedRateUs = new TimeBasedRateUsReminderModule()),
            (sog = new SeeOtherGamesModule()),
            (adsFree = new AdsFreeModule()),
            (iOSAppURL = new IOSAppURLModule()),
            
            (currency = new CurrencyModel()),
            (energy = new EnergyModel()),
            (items = new ItemModel()),
            (minigame = new MinigameModel()),
            (iap = new IAPModel()),
            (levels = new LevelsModel()),
            (chest = new ChestModel()),
            (skill = new PlayerSkillModel()),
            (passiveBoosters = new PassiveBoostersModel()),
            (rateUs = new RateUsModel()),
            new TapjoyPlacementsModule("Common", "Rewarded"),
            new AdWaterfallOrdersModule(),
            (globalBanner = new GlobalBannerModule())
        };

        return modules;
    }

    protected override void ModelDownloaded()
    {
        base.ModelDownloaded();
        // The next refresh time is set only after the base download handling finishes.
        SetRefreshTime();
    }

}

/*
 * A chest that fills when the player finishes one particular booster during a timed window; the
 * booster is picked at random from those enabled at the shown level. Init loads the saved progress
 * and timers, picks the booster, subscribes to booster-finish events and opens a window if the
 * level requirement is met. Update keeps trying to open a new window. Claim grants the content
 * through the base class, picks a new booster and starts a cooldown during which no window opens.
 * Progress and timers are saved under two separate PlayerPrefs keys.
 */
using System;
using Common.Managers;
using Event.MinigameGTutorial;
using ModestTree.Util;
using UnityEngine;
using UniRx;
using Yurowm.GameCore;

#pragma warning disable 649
public class BoosterChest : Chest
{
    /// <summary>
    /// Length of the pause after a claim, in timestamp units; it is added to the claim time.
    /// </summary>
    public double cooldowntime = 0;
    /// <summary>
    /// Length of each active window; it is added to the activation time.
    /// </summary>
    public double timeActive = 0;

    private BoosterChestData timerData;
    public override void Init()
    {
        // base.Init calls Load, so timerData exists before TryToSetBoosterReq reads it.
        base.Init();
        TryToSetBoosterReq();
        MonoBehaviourAssistant<BoosterAssistant>.main.onBoosterFinishEvent.Subscribe((name) =>
        {
            // Only the booster picked for this chest counts toward progress, and only in its window.
            if (name.Equals(timerData.boosterToUse) && IsActive())
            {
                IncreaseProgress();
            }
        });

        if (Manager.Get<MinigameManager>().GetLevelNumberToShow() >= minigameLevelRequired)
        {
            TryToStart();
        }
        // Saving right away stores any newly picked booster or newly opened window.
        Save();
    }

    public override void Save()
    {
        Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(currentData));
        PlayerPrefs.SetString(GetIdentifier(), Newtonsoft.Json.JsonConvert.SerializeObject(currentData));
        // Timers are kept under a second key ("booster.chest.timers"), so the base chest data
        // keeps its own format.
        PlayerPrefs.SetString(GetIdentifier() + ".timers", Newtonsoft.Json.JsonConvert.SerializeObject(timerData));
    }

    public override void Load()
    {
        string json = PlayerPrefs.GetString(GetIdentifier(), string.Empty);
        string jsonTimers = PlayerPrefs.GetString(GetIdentifier() + ".timers", string.Empty);

        if (string.IsNullOrEmpty(json))
        {
            currentData = new ChestData();
        }
        else
        {
            currentData = Newtonsoft.Json.JsonConvert.DeserializeObject<ChestData>(json);
        }

        if (string.IsNullOrEmpty(jsonTimers))
        {
            timerData = new BoosterChestData();
        }
        else
        {
            timerData = Newtonsoft.Json.JsonConvert.DeserializeObject<BoosterChestData>(jsonTimers);
            Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(timerData));
        }
    }

    public string GetUsedBooster()
    {
        return timerData.boosterToUse;
    }

    public override string GetIdentifier()
    {
        return "booster.chest";
    }

    public override void Update()
    {
        base.Update();
        TryToStart();
    }

    public void TryToStart()
    {
        if (!levReq)
            return;

        // A running window is never restarted, and none starts during cooldown; otherwise a window
        // begins now. Because Update calls this method, a new window opens on the first Update
        // after the old one expires.
        if (IsActive() || OnCooldown())
        {
            return;
        }

        timerData.timeOfActivation = Common.Utils.Misc.GetTimeStampDouble();
        timerData.boosterEnd = timeActive + timerData.timeOfActivation;
    }

    /// <summary>
    /// Checks the level requirement only, skipping this class's window and cooldown checks.
    /// </summary>
    private bool levReq
    {
        get { return base.IsActive(); }
    }
    
    public override bool IsActive()
    {
        if (OnCooldown())
            return false;
        
        // A timeOfActivation of -1 means no window has opened since the last claim. With
        // activation at 1000 and timeActive 3600, the chest is active until 4600.
        return base.IsActive() && Common.Utils.Misc.GetTimeStampDouble() < timerData.boosterEnd && timerData.timeOfActivation != -1;
    }

    public bool OnCooldown()
    {
        return Common.Utils.Misc.GetTimeStampDouble() < timerData.cooldowntimeEnd;
    }

    public void TryToSetBoosterReq()
    {
        if (string.IsNullOrEmpty( timerData.boosterToUse))
        {
            timerData.boosterToUse = Manager.Get<BoosterManager>().RandomEnabledBooster();
        } 
    }

    public override string GetTitle()
    {
        return Manager.Get<TranslationsManager>().GetText("boosterchest.header", "BOOSTER CHEST");
    }

    public override string GetRequierment()
    {
        // Format arguments: {0} is the booster title, {1} the steps left, {2} the quoted sprite
        // asset name, and {3} the booster name used as the sprite name.
        return string.Format(Manager.Get<TranslationsManager>().GetText("boosterchest.req", "Use <#FF70AD> {0}  <sprite={2} name={3}>  x{1} </color> to open"), Manager.Get<BoosterManager>().GetBoosterTitle(timerData.boosterToUse), GetStepsNeeded(), "\"boosterIcons\"", timerData.boosterToUse);
    }

    public override string GetTimer()
    {
        // Time left in the window; 5400 seconds shows as "01:30:00". Hours come from TotalHours,
        // so they can go past 24.
        TimeSpan difference = TimeSpan.FromSeconds(timerData.boosterEnd - Common.Utils.Misc.GetTimeStampDouble());
        if (difference.TotalSeconds <= 0)
        {
            return string.Empty;
        }

        return string.Format("{0:00}:{1:00}:{2:00}", (int)difference.TotalHours, difference.Minutes, difference.Seconds);
    }

    public override void Claim()
    {
        base.Claim();
        
        // Clearing the name forces a new random pick, which can land on the same booster again.
        timerData.boosterToUse = string.Empty;
        TryToSetBoosterReq();
        // With a cooldown set, TryToStart below returns early, so no window opens until the
        // cooldown ends.
        timerData.timeOfActivation = -1;
        timerData.cooldowntimeEnd = Common.Utils.Misc.GetTimeStampDouble() + cooldowntime;
        TryToStart();
        Save();
    }

    public void SetContent(ChestModel.BoosterChestModel setFromModel)
    {
        if (setFromModel == null)
            return;
        
        minigameLevelRequired = setFromModel.minigameLevelRequired;
        showContent = setFromModel.showContent;
        stepsNeeded = setFromModel.GetStepsNeeded();
        cooldowntime = setFromModel.cooldowntime;
        timeActive = setFromModel.timeActive;
        
        modelContent = setFromModel.modelContent;

        // A model with no tiered content falls back to its single content entry.
        if (modelContent == null)
            modelContent = new ChestModel.ChestContent[] {setFromModel.content};
        
        // Content is only rolled when none exists yet, so a later model leaves already prepared
        // content as it is.
        if (chestContent == null)
            LoadContentFromModel();
    }
}

/*
 * Base class for reward chests that fill step by step and are then claimed for content. Progress
 * and the claim count are stored as JSON in PlayerPrefs under the chest's identifier. The steps
 * needed come from stepsNeeded, indexed by the number of claims so far, and the last entry is
 * reused once claims pass the end of the array. Content is chosen from the modelContent tiers by
 * the shown minigame level, and it is prepared both when loaded and after each claim.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Event.Chest;
using UnityEngine;
using Random = UnityEngine.Random;

[Serializable]
public abstract class Chest
{
    public int minigameLevelRequired;
    /// <summary>
    /// Steps needed per opening: entry i applies after i claims.
    /// </summary>
    public int[] stepsNeeded;
    
    public ChestData currentData;

    public ChestModel.ChestContent[] modelContent;
    public ChestModel.ChestContent chestContent;

    public bool showContent = true;


    public virtual void Init()
    {
        Load();
    }

    public virtual void Save()
    {
        PlayerPrefs.SetString(GetIdentifier(), Newtonsoft.Json.JsonConvert.SerializeObject(currentData));
    }

    public virtual void Load()
    {
        string json = PlayerPrefs.GetString(GetIdentifier(), string.Empty);
        if (string.IsNullOrEmpty(json))
        {
            currentData = new ChestData();
        }
        else
        {
            currentData =  Newtonsoft.Json.JsonConvert.DeserializeObject<ChestData>(json);
            Debug.Log(Newtonsoft.Json.JsonConvert.SerializeObject(currentData));
        }
    }

    /// <summary>
    /// Subclasses override this; the value is also the PlayerPrefs key.
    /// </summary>
    public virtual string GetIdentifier()
    {
        return "chest";
    }

    public virtual string GetIdentifierReward()
    {
        return GetIdentifier() + ".reward";
    }

    public virtual string GetTimer()
    {
        return string.Empty;
    }

    public virtual string GetRequierment()
    {
        return "Open it!";
    }

    public virtual void Update()
    {
        
    }

    public virtual string GetTitle()
    {
        return Manager.Get<TranslationsManager>().GetText("chest.header", "CHEST");
    }

    public string ProgressString()
    {
        return string.Format("{0}/{1}", GetCurrentProgress(), _stepsNeeded);
    }

    public int GetCurrentProgress()
    {
        return currentData.currentStep;
    }

    /// <summary>
    /// Filled fraction; it goes above 1 when progress passes the target.
    /// </summary>
    public float GetProgressProcentile()
    {
        return GetCurrentProgress()/(float)_stepsNeeded;
    }

    public int GetStepsNeeded()
    {
        // Steps left; this is negative once the chest is overfilled.
        return _stepsNeeded - GetCurrentProgress();
    }

    public virtual void IncreaseProgress()
    {
        if (currentData == null)
            return;
        
        currentData.currentStep += 1;
        Save();
    }
    
    public virtual bool IsReadyToClaim()
    {
        return GetStepsNeeded() <= 0;
    }

    public int _stepsNeeded
    {
        get
        {
            // With stepsNeeded {3,5,8}: 0 claims need 3 steps, 1 claim needs 5, and 2 or more need
            // 8.
            return stepsNeeded[Mathf.Min(currentData.timesClaimed, stepsNeeded.Length - 1)];
        }
    }

    public virtual void Claim()
    {
        // Progress resets to zero; steps beyond the target are not carried over.
        currentData.currentStep = 0;
        currentData.timesClaimed++;
        if (chestContent != null)
        {
            chestContent.GrantChest(GetIdentifier());
        }

        // New content is rolled for the next opening after the current content is granted.
        LoadContentFromModel();
        Save();
    }

    public ChestModel.ChestContent GetContent()
    {
        if (!chestContent.contentPrepared)
        {
            chestContent.PrepareContent();
        }
        
        // Saves even when the content was already prepared.
        Save();

        return chestContent;
    }

    public void LoadContentFromModel()
    {
        if (modelContent == null)
            return;
        int minigameLev = Manager.Get<MinigameManager>().GetLevelNumberToShow();
        Dictionary<string, int> prevContent = modelContent[0].content;
        // Picks the tier with the highest reqMinigameLev not above the current level, and falls
        // back to the first tier's content if none qualifies. With tiers at 0, 10 and 20 and level
        // 15, the tier at 10 is picked.
        int lastReq = -1;
        for (int i = 0; i < modelContent.Length; i++)
        {
            if (minigameLev >= modelContent[i].reqMinigameLev && modelContent[i].reqMinigameLev > lastReq)
            {
                prevContent = modelContent[i].content;
                lastReq = modelContent[i].reqMinigameLev;
            }
        }

        chestContent = new ChestModel.ChestContent(prevContent.Clone());
        chestContent.PrepareContent();
    }

    public virtual bool IsActive()
    {
        return Manager.Get<MinigameManager>().GetLevelNumberToShow() >= minigameLevelRequired;
    }
}

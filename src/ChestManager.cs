using System.Collections.Generic;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using Common.Managers;
using Event.CompleteLevel;
using Event.MinigamePopUp;
using UnityEngine;
using UniRx;

#pragma warning disable 649

/// <summary>
/// Owns the level chest and the booster chest; LoadData must run before either is used.
/// </summary>
public class ChestManager : Manager
{
    public LevelChest levelChest;
    public BoosterChest boosterChest;
    public override void Init()
    {
    }

    public void LoadData()
    {
        // A later model is given to the chests there are: Init again would subscribe them twice.
        bool loaded = levelChest != null;
        if (!loaded)
        {
            levelChest = new LevelChest();
            boosterChest = new BoosterChest();
        }
        levelChest.SetContent(Get<ModelManager>().chest.GetLevelChest());
        boosterChest.SetContent(Get<ModelManager>().chest.GetBoosterChest());
        if (loaded)
        {
            // The booster chest tries to open a new window and saves, as its Init does.
            boosterChest.TryToStart();
            boosterChest.Save();
            return;
        }
        // Content is set before Init so the chest knows its step counts and rewards before loading
        // saved progress and subscribing to events.
        levelChest.Init();
        boosterChest.Init();
    }

    public List<Chest> GetActiveChests()
    {
        List<Chest> result = new List<Chest>();

        if (levelChest.IsActive())
        {
            result.Add(levelChest);
        }

        if (boosterChest.IsActive())
        {
            result.Add(boosterChest);
        }
        
        // Update runs only on active chests; for the booster chest this may start a new active
        // window.
        result.ForEach(chest =>
        {
            chest.Update();
        });

        return result;
    }
}

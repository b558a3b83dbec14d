/*
 * Holds one level's saved progress and its static settings. LevelRuntimeData tracks unlock and
 * finish flags, bought categories and placed variant indices, and pushes itself through dirtyData
 * on tracked changes so a listener can save. LevelData is the authoring asset, and its data field
 * is linked to that runtime record.
 */
using System;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

[System.Serializable]
public class LevelRuntimeData
{
    public Subject<LevelRuntimeData> dirtyData;
    public int index;
    public bool _unlocked;
    public bool _isFinished;
    public bool startDialogRun;

    /// <summary>
    /// Maps a slot name to its chosen variant index.
    /// </summary>
    public Dictionary<string, int> placedItems;

    /// <summary>
    /// Holds the names of bought categories. Buying pushes no dirty event, so a purchase is saved
    /// only with a later change.
    /// </summary>
    public HashSet<string> boughtItems;

    public LevelRuntimeData()
    {
        _unlocked = false;
        _isFinished = false;
        placedItems = new Dictionary<string, int>();
        boughtItems = new HashSet<string>();
        dirtyData = new Subject<LevelRuntimeData>();
    }

    public IObservable<LevelRuntimeData> dirtyDataEvent { get { return dirtyData.AsObservable(); } }
    public bool unlocked {
        get
        {
            return _unlocked;
        }
        set
        {
            var old = _unlocked;
            _unlocked = value;
            // Only real changes push, so setting true twice saves once.
            if (_unlocked != old)
            {
                dirtyData.OnNext(this);
            }
        }
    }

    public void OnStartDialog()
    {
        startDialogRun = true;
        dirtyData.OnNext(this);
    }

    public bool isFinished {
        get
        {
            return _isFinished;
        }
        set
        {
            var old = _isFinished;
            _isFinished = value;
            if (_isFinished != old)
            {
                dirtyData.OnNext(this);
            }
        }
    }
    public void UnlockLevel()
    {
        unlocked = true;
    }

    public void FinishLevel()
    {
        isFinished = true;
    }

    public bool WasCategoryBought(string category)
    {
        return boughtItems.Contains(category);
    }

    public bool BuyCategory(string category, int cost)
    {
        if(string.IsNullOrEmpty(category))
        {
            return false;
        }

        if(boughtItems.Contains(category)) {
            return false;
        }

        // The category is recorded only after the currency charge succeeds; empty names and repeat
        // purchases are rejected before any charge.
        if (Common.Managers.Manager.Get<CurrencyManager>().TryToBuyCurrency(cost, true))
        {
           
            boughtItems.Add(category);
            return true;
        }

        return false;
    }

    public void PlaceObject(string place, int itemIndex)
    {
        placedItems[place] = itemIndex;
        // Pushes on every call, even when the index is unchanged.
        dirtyData.OnNext(this);
    }

    public int GetPlacedObject(string place)
    {
        if(placedItems.ContainsKey(place))
        {
            return placedItems[place];
        }

        // -1 means nothing is placed, which FurnitureList treats as the default item.
        return -1;
    }

}


[CreateAssetMenu(fileName = "LevelData", menuName = "Data/LevelData", order = 1)]
public class LevelData : ScriptableObject
{
    public int index;
    public GameObject prefab;
    public string titleKey;
    public string descriptionKey;
    public Color sky1;
    public Color sky2;
    public Color fogColor;
    public bool available = true;
    public LevelRuntimeData data;

    public bool InUnlocked()
    {
        // A level counts as unlocked only if the player unlocked it and the asset marks it
        // available.
        return data.unlocked && available;
    }
}

/*
 * Loads the level assets listed in levelsToLoad and links each one to a runtime progress record
 * kept in PlayerPrefs as JSON. Init reads the saved records, then a coroutine loads one level per
 * frame, while GetLevel loads any level on demand. Dirty events from each linked record trigger
 * SaveLevels, which writes the whole dictionary back. levels is keyed by position in the resource
 * list, while playerLevels is keyed by each asset's own index field.
 */
using Common.Managers;
using Newtonsoft.Json;
using System.Collections;
using System.Collections.Generic;
using UniRx;
using UnityEngine;

public class LevelManager : Common.Managers.Manager
{
    public const string LEVELS_SAVE_KEY = "levels_save_key";
    public bool levelsLoaded;
    private Dictionary<int, LevelData> levels;
    private Dictionary<int, LevelRuntimeData> _playerLevels;

 
    public LevelThingsContainer levelThings;

    /// <summary>
    /// Lazily loads saved progress and falls back to an empty dictionary, so callers never get
    /// null.
    /// </summary>
    public Dictionary<int, LevelRuntimeData> playerLevels
    {
        get
        {
            if (_playerLevels == null)
            {
                _playerLevels = LoadLevels();
            }

            if(_playerLevels == null)
            {
                _playerLevels = new Dictionary<int, LevelRuntimeData>();
            }

            return _playerLevels;
        }
    }
    public ResourcesList levelsToLoad;

    public override void Init()
    {
        // Sets capacity only; entries arrive through LoadLevelFromResources.
        levels = new Dictionary<int,LevelData>(levelsToLoad.resources.Count);
        // Can be null when nothing is saved; the playerLevels getter then supplies an empty
        // dictionary.
        _playerLevels = LoadLevels();
        
        StartCoroutine(PreloadAllLevels());
    }

    IEnumerator PreloadAllLevels()
    {
        yield return new WaitForEndOfFrame();
        int index = 0;
      
        foreach(var item in levelsToLoad.resources)
        {
            LoadLevelFromResources(index);
            index++;
            // Waits a frame between levels to spread the loading cost.
            yield return new WaitForEndOfFrame();
        }

        levelsLoaded = true;
    }

    private LevelData LoadLevelFromResources(int index)
    {
        if (!levels.ContainsKey(index))
        {

            // The loaded asset's own index field, not its list position, keys its progress record.
            var level = levelsToLoad.LoadAt(index) as LevelData;
          
            if (!playerLevels.ContainsKey(level.index))
            {
                playerLevels[level.index] = new LevelRuntimeData();
            }

            level.data = playerLevels[level.index];
            // Subscribes once for each load into levels; a reload through LoadPlayerLevels
            // subscribes again on the new record.
            level.data.dirtyDataEvent.Subscribe((data) => {
                OnLevelDirty(data);
            });

            levels[index] = level;
        }

        // Runs on every call for position 0 and keeps the first level unlocked; it requires an
        // entry with index 0 in playerLevels.
        if (index == 0)
        {
            playerLevels[0].unlocked = true;
        }
        
        return levels[index];
    }

    private void OnLevelDirty(LevelRuntimeData levelData)
    {
        SaveLevels();
    }

    public int GetLevelCount()
    {
        return levelsToLoad.resources.Count;
    }

    



    public int GetUnlockedLevels()
    {
        var unlocked = 0;
        foreach(var level in levels) {
            
            // Counts only levels already loaded into levels, not every listed level.
            if(playerLevels.ContainsKey(level.Value.index) && playerLevels[level.Value.index].unlocked)
            {
                unlocked++;
            }
            
        }
        return unlocked;
    }

    public string GetUnlockedLevelName()
    {
        // Example: two unlocked levels give position 1, the second listed asset.
        var index = GetUnlockedLevels() - 1;
        if (levels.ContainsKey(index))
        {
            return levels[index].name;
        }

        return "unknown";
    }

    public void UnlockAll()
    {

        foreach (var level in levels)
        {
            var data = level.Value;
            if (playerLevels.ContainsKey(data.index))
            {
                playerLevels[data.index].unlocked = true;
                playerLevels[data.index].isFinished = true;
            }
        }
        SaveLevels();
    }

    public void Reset()
    {
        foreach (var level in levels)
        {
            var data = level.Value;
            if (playerLevels.ContainsKey(data.index))
            {
                playerLevels[data.index] = new LevelRuntimeData();
            }
        }
        playerLevels[0].unlocked = true;
        SaveLevels();
        // Init rebuilds levels and reads the just-saved records back, so every level is linked
        // again.
        _playerLevels = null;
        Init();
    }

    public void UnlockNextLevel()
    {
        // Finds the highest finished level index, starting from 0 when none is finished; for
        // example, levels 0 and 1 finished unlock level 2.
        var currentLatestLevel = 0;
        foreach (var level in playerLevels)
        {
           
            if (level.Value.isFinished && currentLatestLevel < level.Key)
            {
                currentLatestLevel = level.Key;
            }
        }

        if(playerLevels.ContainsKey(currentLatestLevel + 1))
        {
            playerLevels[currentLatestLevel + 1].unlocked = true;

            // Requires the next level to be loaded in levels under that same key.
            Singleton<MatchStatSender>.get.OnEnterNewWorld(levels[currentLatestLevel + 1].name);
        }

       
    }

    public string GetLevelName(int index)
    {
        return GetLevel(index).name;
    }

    public LevelData GetLevel(int index)
    {
        return LoadLevelFromResources(index);
    }

 

    public Dictionary<int, LevelRuntimeData> LoadLevels()
    {
        var json = PlayerPrefs.GetString(LEVELS_SAVE_KEY);
        return JsonConvert.DeserializeObject<Dictionary<int, LevelRuntimeData>>(json);
    }

    public void LoadPlayerLevels(string levels)
    {
        if (string.IsNullOrEmpty(levels))
        {
            return;
        }
        // Replaces the dictionary, then loads the levels already loaded again, so they point at and
        // save through the new entries.
        _playerLevels = JsonConvert.DeserializeObject<Dictionary<int, LevelRuntimeData>>(levels);
        // The keys are copied first because the loop removes entries from levels.
        foreach (int index in new List<int>(this.levels.Keys))
        {
            this.levels.Remove(index);
            LoadLevelFromResources(index);
        }
    }

    public void SaveLevels()
    {
        PlayerPrefs.SetString(LEVELS_SAVE_KEY, GetPlayerLevels());
    }

    

    public string GetPlayerLevels()
    {
        return JsonConvert.SerializeObject(_playerLevels);
    }

    public bool IsLevelUnlocked(int index)
    {
        // Throws if the level at that position is not loaded yet.
        return levels[index].InUnlocked();
    }

}

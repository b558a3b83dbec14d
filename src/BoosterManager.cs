/*
 * Holds the booster catalogue, the level at which each booster unlocks, and the player's booster
 * counts and usage tallies, and opens the booster popups. Init indexes boosters by name and builds
 * the unlock levels from parallel inspector lists. Counts and usage load from PlayerPrefs JSON on
 * first access. Every change saves both of them and asks the player data manager to sync if that
 * manager exists. TryToRunBooster checks the count and hands the booster to the booster assistant
 * as a coroutine, while spending a booster is done by UseBooster.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using Event.PlayerData;
using Common.UI;
using Newtonsoft.Json;
using UnityEngine;
using Yurowm.GameCore;

#pragma warning disable 649
public class BoosterManager : Manager
{
    public List<IBooster> listOfBoosters;
    public Dictionary<string, IBooster> boosterByName;
    public List<string> boosterName;
    /// <summary>
    /// Parallel to boosterName: enabledLevel[i] is the unlock level of boosterName[i], so it must
    /// be at least as long.
    /// </summary>
    public List<int> enabledLevel;
    
    public List<IBooster> listOfPassiveBoosters;
    /// <summary>
    /// Parallel to listOfPassiveBoosters in the same way.
    /// </summary>
    public List<int> passiveBoostersEnabledLevel;
    
    public GameObject boosterShopPrefab;
    public GameObject passiveBoosterShopPrefab;
    public GameObject levelNotEnoughPrefab;


    private Dictionary<string, int> _playerBoosters;
    /// <summary>
    /// Loaded from PlayerPrefs on first read, so callers see saved counts without an explicit load.
    /// </summary>
    private Dictionary<string, int> playerBoosters
    {
        get
        {
            if (_playerBoosters == null)
            { 
                LoadPlayerData();
            }

            return _playerBoosters;
        }
    }

    private Dictionary<string, int> _usedBoosters;

    /// <summary>
    /// Unlock level per booster name; a booster missing from it counts as unlocked at every level.
    /// </summary>
    private Dictionary<string, int> boosterLevelEnabled = new Dictionary<string, int>();

    private Dictionary<string, int> usedBoosters
    {
        get
        {
            if (_usedBoosters == null)
                LoadUsedBoosters();

            return _usedBoosters;
        }
    }

    public override void Init()
    {
        boosterByName = new Dictionary<string, IBooster>();
        // A passive booster with the same name as an active one replaces it in the lookup.
        listOfBoosters.ForEach(booster => { boosterByName[booster.name] = booster; });
        listOfPassiveBoosters.ForEach(booster => { boosterByName[booster.name] = booster; });
        
        for (int i = 0; i < boosterName.Count; i++)
        {
            boosterLevelEnabled[boosterName[i]] = enabledLevel[i];
        }
        
        for (int i = 0; i < listOfPassiveBoosters.Count; i++)
        {
            boosterLevelEnabled[listOfPassiveBoosters[i].name] = passiveBoostersEnabledLevel[i];
        }
    }

    public List<IBooster> GetEnabledBoosters(int level)
    {
        return GetUnlockedBoosters(listOfBoosters, level);
    }
    
    public List<IBooster> GetEnabledPassiveBoosters(int level)
    {
        return GetUnlockedBoosters(listOfPassiveBoosters, level);
    }

    public int GetLevelBoosterUnlocked(IBooster booster)
    {
        if (boosterLevelEnabled.ContainsKey(booster.name))
        {
            return boosterLevelEnabled[booster.name];
        }

        // Boosters with no configured level report 0.
        return 0;
    }

    private List<IBooster> GetUnlockedBoosters(List<IBooster> boosters, int level)
    {
        List<IBooster> result = new List<IBooster>();
        
        // When the model turns this on, a locked booster the player already holds is still listed.
        bool showOwned = Manager.Get<ModelManager>().minigame.ShowOwnedBoosters();

        foreach (var booster in boosters)
        {
            if (boosterLevelEnabled.ContainsKey(booster.name))
            {
                // With an unlock level of 5, the booster shows at level 5. At level 3 it shows
                // only if the player holds at least one and showOwned is true.
                if (boosterLevelEnabled[booster.name] <= level)
                {
                    result.Add(booster);
                }
                else if (CanUseBooster(booster.name) && showOwned)
                {
                    result.Add(booster);
                }
            }
            else
            {
                result.Add(booster);
            }
        }

        return result;
    }

    public void ShowBoosterShop(IBooster booster, Action onFinish)
    {
        ShowShop(boosterShopPrefab, booster, onFinish);
    }

    public void ShowPassiveBoosterShop(IBooster booster, Action onFinish)
    {
        ShowShop(passiveBoosterShopPrefab, booster, onFinish);
    }
    
    public void ShowShop(GameObject prefab, IBooster booster, Action onFinish)
    {
        // The game camera's depth is lowered while the shop is open; the close callback restores
        // it to 1 before calling onFinish.
        GameCamera.camera.depth = 0.75f;

        var shopObject = UnityEngine.Object.Instantiate(prefab, Manager.Get<CanvasManager>().canvas.transform);
        shopObject.transform.localScale = Vector3.one;
        shopObject.GetComponentInChildren<BoosterShop>().Init(booster, () =>
        {
            GameCamera.camera.depth = 1;
            if (onFinish != null)
                onFinish();
        });
    }

    public void ShowLevelNotEnough(IBooster booster, int level)
    {
        // The same depth handling applies here, with no caller callback.
        GameCamera.camera.depth = 0.75f;

        var shopObject = UnityEngine.Object.Instantiate(levelNotEnoughPrefab, Manager.Get<CanvasManager>().canvas.transform);
        shopObject.transform.localScale = Vector3.one;
        shopObject.GetComponentInChildren<LevelNotEnough>().Init(booster, level, () =>
        {
            GameCamera.camera.depth = 1;
        });
    }

    public string RandomEnabledBooster()
    {
        // Random pick among the active (not passive) boosters unlocked at the shown level.
        return GetEnabledBoosters(Manager.Get<MinigameManager>().GetLevelNumberToShow()).GetRandomItem().name;
    }

    private void LoadUsedBoosters()
    {
        var dataBoosters = PlayerPrefs.GetString("player.boosters.used", null);

        _usedBoosters = TryToLoad(dataBoosters);

        // With no saved usage, every configured booster starts at 0, so the least-used lookup can
        // return boosters that were never used.
        if (_usedBoosters.Count == 0)
        {
            foreach (var booster in boosterName)
            {
                _usedBoosters[booster] = 0;
            }
        }
    }

    private void LoadPlayerData()
    {
        var dataBoosters = PlayerPrefs.GetString("player.boosters", null);
        _playerBoosters = TryToLoad(dataBoosters);
    }


    /// <summary>
    /// Resets the counts of the configured booster names to 0 and saves with sync; usage tallies
    /// are not touched.
    /// </summary>
    public void Clear()
    {
        _playerBoosters = new Dictionary<string, int>();
        foreach (var booster in boosterName)
        {
            _playerBoosters[booster] = 0;
        }

        Save(true);
    }

    /// <summary>
    /// Null, empty or JSON "null" input gives an empty dictionary, so callers never get null back.
    /// </summary>
    public Dictionary<string, int> TryToLoad(string data)
    {
        Dictionary<string, int> result = null;
        if (!string.IsNullOrEmpty(data))
        {
            result = JsonConvert.DeserializeObject<Dictionary<string, int>>(data);
        }

        if (result == null)
        {
            result = new Dictionary<string, int>();
        }

        return result;
    }

    public void Save(bool sendSave)
    {
        // Reading the JSON getters loads either dictionary first if it has not been loaded yet.
        PlayerPrefs.SetString("player.boosters", GetPlayerBoosterJson());
        PlayerPrefs.SetString("player.boosters.used", GetBoosterUsedJson());

        if (sendSave && Manager.Contains<PlayerDataManager>())
            Manager.Get<PlayerDataManager>().SaveBoosters();
    }

    public string GetBoosterUsedJson()
    {
        return Serialize(usedBoosters);
    }

    public string GetPlayerBoosterJson()
    {
        return Serialize(playerBoosters);
    }

    private string Serialize(Dictionary<string, int> dict)
    {
        return JsonConvert.SerializeObject(dict);
    }

    public IBooster GetBoosterByName(string name)
    {
        return boosterByName.GetValue(name);
    }

    public Sprite GetBoosterIcon(string name)
    {
        var booster = GetBoosterByName(name);
        if (booster != null)
            return booster.icon;

        return null;
    }

    public int GetBoosterCount(string booster)
    {
        if (!playerBoosters.ContainsKey(booster))
        {
            // The first query for an unknown booster seeds it with the model's default count,
            // looked up by the lowercased name, and saves it.
            playerBoosters[booster] = Manager.Get<ModelManager>().minigame.GetDefaultBoosterNumber(booster.ToLower());
            Save(true);
        }
        return playerBoosters[booster];
    }

    public bool CanUseBooster(string booster)
    {
        // A missing entry or a count of 0 or less means the booster can't be used.
        return playerBoosters.ContainsKey(booster) && playerBoosters[booster] > 0;
    }

    public void AddEachBooster(int count)
    {
        // Includes passive boosters, since boosterByName holds both lists.
        foreach (var booster in boosterByName)
        {
            AddBooster(booster.Key, count);
        }
    }

    public void UseBooster(string booster)
    {
        // Takes one from the count and adds one to the usage tally, creating either entry if it is
        // missing, then saves and syncs.
        playerBoosters.AddToValueOrCreate(booster, -1);
        usedBoosters.AddToValueOrCreate(booster, 1);
        Save(true);
    }

    public void AddBooster(string booster, int count)
    {
        playerBoosters.AddToValueOrCreate(booster, count);
        Save(true);
    }

    public void CancelBooster()
    {
        MonoBehaviourAssistant<BoosterAssistant>.main.Cancel();
    }

    public bool IsBoosterActive(string boosterName)
    {
        return MonoBehaviourAssistant<BoosterAssistant>.main.GetCurrentBoosterName().Equals(boosterName);
    }

    public void TryToRunBooster(string name)
    {
        if (!CanUseBooster(name))
        {
            return;
        }

        var booster = GetBoosterByName(name);

        if (booster == null)
            return;

        // The booster runs as a coroutine on the shared provider; the count is not spent here.
        CorutineProvider.instance.StartCoroutine(MonoBehaviourAssistant<BoosterAssistant>.main.Run(booster));
    }

    public string GetMostUsedBooster()
    {
        // Ties keep the first entry met in dictionary order; with no usage entries the result is
        // an empty string.
        int max = -1;
        string mostUsedBooster = string.Empty;
        foreach (var used in usedBoosters)
        {
            if (used.Value > max)
            {
                mostUsedBooster = used.Key;
                max = used.Value;
            }
        }

        return mostUsedBooster;
    }

    public string GetRandomBooster()
    {
        return boosterName.GetRandomItem();
    }

    public string GetLeastUsedBooster()
    {
        // Ties keep the first entry met; with no usage entries the result is an empty string.
        int min = int.MaxValue;
        string leastUsedBooster = string.Empty;
        foreach (var used in usedBoosters)
        {
            if (used.Value < min)
            {
                leastUsedBooster = used.Key;
                min = used.Value;
            }
        }

        return leastUsedBooster;
    }

    public string GetBoosterTitle(string name)
    {
        // The key is the lowercased name plus ".title", so "Bomb" looks up "bomb.title" and falls
        // back to "Bomb".
        return Manager.Get<TranslationsManager>().GetText(string.Format("{0}.title", name.ToLower()), name);
    }

    public string GetBoosterDescription(string name)
    {
        return Manager.Get<TranslationsManager>().GetText(string.Format("{0}.description", name.ToLower()), name);
    }

    public List<string> GetBoosterNames()
    {
        List<string> boosterNames = new List<string>();
        // Only active boosters are listed; passive ones are left out.
        foreach (var booster in listOfBoosters)
        {
            boosterNames.Add(booster.name);;
        }
        return boosterNames;
    }
}

/*
 * Keeps the player's progress in step with a server. Each request goes to url with the path
 * "controllerUrl/endpoint" and carries gamename and playerId. Save methods push one piece of local
 * state, ignore the reply and only log errors. On Init, if the PlayerPrefs flag reads 0, the full
 * data is fetched once and written into the local managers.
 */
using Common.Managers;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using UnityEngine;
using Common.Utils;

public class PlayerDataManager : Manager {

    public string url;
    public string controllerUrl = "match";
    private const string FIRST_INIT_KEY = "first_init";

    public override void Init()
    {
        url = Get<ConnectionInfoManager>().homeURL;

        // Init must run before any request, since it sets url.
        if (isFirstInit) {
            RecoverData();
        }
    }

    /// <summary>
    /// The getter is true only while the stored int is 0, so setting it to true writes 1, and from
    /// then on it reads false.
    /// </summary>
    private bool isFirstInit
    {
        get { return PlayerPrefs.GetInt(FIRST_INIT_KEY, 0) == 0; }
        set { PlayerPrefs.SetInt(FIRST_INIT_KEY, value ? 1 : 0); }
    }

    /// <summary>
    /// Sends hard and soft currency as two separate setcurrency requests, not through SaveCurrency.
    /// </summary>
    public void DebugSaveAll()
    {
        SaveBoosters();
        SaveHC();
        SaveSC();
        SaveLevels();
        SaveMinigame();
        SaveTutorial();
    }

    public void RecoverData()
    {
        AsyncGetFullData((playerData) =>
        {
            // The flag is set before the null check, so a null reply still marks recovery done. A
            // failed request only logs, so the flag stays 0 and recovery is tried again on the
            // next Init.
            isFirstInit = true;

            if (playerData == null)
                return;

            playerData.SetPlayerData();
        });
    }

    /// <summary>
    /// The body is deserialized as PlayerData and handed to onFinish. On error only a log is
    /// written, and onFinish is never called.
    /// </summary>
    public void AsyncGetFullData(Action<PlayerData> onFinish)
    {
        var path = string.Format("{0}/{1}", controllerUrl, "getfullplayerdata");

        var param = new Dictionary<string, object>()
        {
            { "gamename", Get<ConnectionInfoManager>().gameName },
            { "playerId", PlayerId.GetId() },
        };

        SimpleRequestMaker.MakeRequest(url, path, param, (www) =>
        {
            var response = JsonConvert.DeserializeObject<PlayerData>(www.text);
            onFinish(response);

        }, (error) =>
        {
            Debug.LogError(error);
        });
    }

    /// <summary>
    /// Sends both currencies in one setfullcurrency request. SaveHC and SaveSC each send one
    /// currency to setcurrency, told apart by the "type" field.
    /// </summary>
    public void SaveCurrency()
    {
        var path = string.Format("{0}/{1}", controllerUrl, "setfullcurrency");

        var param = new Dictionary<string, object>()
        {
            { "gamename", Get<ConnectionInfoManager>().gameName },
            { "playerId", PlayerId.GetId() },
            { "hc", Get<CurrencyManager>().hardCurrency.Value },
            { "sc", Get<CurrencyManager>().currency.Value }
        };

        SimpleRequestMaker.MakeRequest(url, path, param, (www) =>
        {

        }, (error) =>
        {
            Debug.LogError(error);
        });
    }

    public void SaveHC()
    {
        var path = string.Format("{0}/{1}", controllerUrl, "setcurrency");

        var param = new Dictionary<string, object>()
        {
            { "gamename", Get<ConnectionInfoManager>().gameName },
            { "playerId", PlayerId.GetId() },
            { "value", Get<CurrencyManager>().hardCurrency.Value },
            { "type", "hc" }
        };

        SimpleRequestMaker.MakeRequest(url, path, param, (www) =>
        {

        }, (error) =>
        {
            Debug.LogError(error);
        });
    }

    public void SaveSC()
    {
        var path = string.Format("{0}/{1}", controllerUrl, "setcurrency");

        var param = new Dictionary<string, object>()
        {
            { "gamename", Get<ConnectionInfoManager>().gameName },
            { "playerId", PlayerId.GetId() },
            { "value", Get<CurrencyManager>().currency.Value },
            { "type", "sc" }
        };

        SimpleRequestMaker.MakeRequest(url, path, param, (www) =>
        {

        }, (error) =>
        {
            Debug.LogError(error);
        });
    }


    public void SaveLevels()
    {
        SendSaveRequest("setlevels", Get<LevelManager>().GetPlayerLevels());
    }

    public void SaveMinigame()
    {
        SendSaveRequest("setminigameprogress", Get<MinigameManager>().currentData.currentLevel);
    }

    public void SaveBoosters()
    {
        SendSaveRequest("setboosters", Get<BoosterManager>().GetPlayerBoosterJson());
    }

    public void SaveTutorial()
    {
        SendSaveRequest("settutorialfinished", Get<TutorialManager>().IsFinished());
    }

    /// <summary>
    /// Shared form for single-value saves: the endpoint name becomes the last path segment, and the
    /// value goes in the "value" field.
    /// </summary>
    private void SendSaveRequest(string request, object value)
    {
        var path = string.Format("{0}/{1}", controllerUrl, request);

        var param = new Dictionary<string, object>()
        {
            { "gamename", Get<ConnectionInfoManager>().gameName },
            { "playerId", PlayerId.GetId() },
            { "value", value },
        };

        SimpleRequestMaker.MakeRequest(url, path, param, (www) =>
        {

        }, (error) =>
        {
            Debug.LogError(error);
        });
    }

    /// <summary>
    /// Server values arrive as strings. Any field that is null or fails to parse leaves the
    /// matching local value as it was.
    /// </summary>
    public class PlayerData
    {
        public string sc;
        public string hc;
        public string boosters;
        public string levels;
        public string minigame_progress;
        public string tutorial;

        public void SetPlayerData()
        {
            int originalCurrency;
            if (int.TryParse(sc, out originalCurrency))
            {
                Get<CurrencyManager>().currency.Value = originalCurrency;
            }

            int originalHardCurrency;
            if (int.TryParse(hc, out originalHardCurrency))
            {
                Get<CurrencyManager>().hardCurrency.Value = originalHardCurrency;
            }

            int minigameLevel;
            if (int.TryParse(minigame_progress, out minigameLevel))
            {
                Get<MinigameManager>().currentData.currentLevel = minigameLevel;
            }

            if (!string.IsNullOrEmpty(boosters))
            {
                // Each booster is raised or lowered by the difference, so the local count ends
                // equal to the server's. A server count of 5 with 2 held locally adds 3, and a
                // server count of 1 with 4 held adds -3.
                foreach (var booster in Get<BoosterManager>().TryToLoad(boosters))
                    Get<BoosterManager>().AddBooster(booster.Key, booster.Value - Get<BoosterManager>().GetBoosterCount(booster.Key));
            }

            if (!string.IsNullOrEmpty(levels))
            {
                Get<LevelManager>().LoadPlayerLevels(levels);
            }

            bool tutorialIsFinished;
            // Only a value that parses as true skips the tutorial, and false never undoes a
            // finished one.
            if (bool.TryParse(tutorial, out tutorialIsFinished) && tutorialIsFinished)
            {
                Get<TutorialManager>().Skip();
            }

            // Every manager saves locally afterwards, so the recovered state is stored even when
            // some fields were skipped.
            Get<CurrencyManager>().Save(false);
            Get<MinigameManager>().Save();
            Get<BoosterManager>().Save(false);
            Get<TutorialManager>().Save();
            Get<LevelManager>().SaveLevels();
        }
    }
}

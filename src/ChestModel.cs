/*
 * Reads chest configurations stored as JSON strings in the downloaded settings and turns a chest's
 * reward list into granted currency and boosters. GetLevelChest and GetBoosterChest each
 * deserialize one settings key into a BasicChestModel subtype. A ChestContent first runs
 * PrepareContent, which replaces placeholder booster keys with concrete booster ids. GrantChest
 * then pays out that resolved list and reports it to match statistics.
 */
using System.Collections.Generic;
using Common.Model;
using Common.Model.Module;
using Common.Managers;
using Newtonsoft.Json;
using Stores;
using System;
using UnityEngine.Events;
using UnityEngine;



public class ChestModel : ModelModule{

    public const string levelChestKey = "level.chest";
    public const string boosterChestKey = "booster.chest";

    public LevelChestModel GetLevelChest() {
        return GetChestModel<LevelChestModel>(levelChestKey);
    }

    public BoosterChestModel GetBoosterChest() {
        return GetChestModel<BoosterChestModel>(boosterChestKey);
    }

    /// <summary>
    /// Returns default(T), which is null for the chest classes, when the key is missing or holds an
    /// empty string. Otherwise the stored JSON is deserialized with Newtonsoft into a new object on
    /// each call.
    /// </summary>
    private T GetChestModel<T>(string key) {
        string json = settings.GetString(key, string.Empty);
        if (string.IsNullOrEmpty(json)) {
            return default(T);
        }
              
        return JsonConvert.DeserializeObject<T>(json);
    }

    public class ChestContent{

        public const string random_booster = "random_booster";
        public const string least_booster = "least_booster";
        public const string most_booster = "most_booster";
        
        /// <summary>
        /// Set to true by PrepareContent before realContent is built.
        /// </summary>
        public bool contentPrepared;

        public int reqMinigameLev;
        /// <summary>
        /// Configured reward amounts, keyed by a currency code, a booster id or one of the
        /// placeholder constants above.
        /// </summary>
        public Dictionary<string, int> content;
        public List<KeyValuePair<string, int>> realContent;

        
        public ChestContent(Dictionary<string, int> content) {
            this.content = content;
        }

        public ChestContent() {
        }

        /// <summary>
        /// Builds realContent in the order of content's entries and keeps each amount, resolving
        /// the three placeholders through BoosterManager. For example, {random_booster: 2, SC: 50}
        /// becomes [(id from GetRandomBooster, 2), (SC, 50)]. Calling it again rebuilds the list
        /// and may pick different boosters.
        /// </summary>
        public void PrepareContent() {
            contentPrepared = true;

            realContent = new List<KeyValuePair<string, int>>();
            foreach (KeyValuePair<string, int> kv in content) {
                if (kv.Key.Equals(random_booster)) {
                    realContent.Add(new KeyValuePair<string, int>(Manager.Get<BoosterManager>().GetRandomBooster(), kv.Value));
                } else if (kv.Key.Equals(least_booster)) {
                    realContent.Add(new KeyValuePair<string, int>(Manager.Get<BoosterManager>().GetLeastUsedBooster(), kv.Value));
                } else if (kv.Key.Equals(most_booster)) {
                    realContent.Add(new KeyValuePair<string, int>(Manager.Get<BoosterManager>().GetMostUsedBooster(), kv.Value));
                } else {
                    realContent.Add(new KeyValuePair<string, int>(kv.Key, kv.Value));
                }
            }
        }

        /// <summary>
        /// Iterates realContent, so PrepareContent must have run first. Key HC goes to hard
        /// currency, SC goes to soft currency, and any other key is treated as a booster id. gotHC
        /// and gotSC hold the amount of the HC or SC entry for the statistics call and stay 0 when
        /// the chest has none.
        /// </summary>
        public void GrantChest(string chestType) {
            int gotHC = 0;
            int gotSC = 0;

            foreach (KeyValuePair<string, int> v in realContent) {
                if (v.Key.Equals("HC")) {
                    Manager.Get<CurrencyManager>().AddHardCurrency(v.Value);
                    gotHC = v.Value;
                } else if (v.Key.Equals("SC")) {
                    Manager.Get<CurrencyManager>().AddCurrency(v.Value);
                    gotSC = v.Value;
                } else {
                    Manager.Get<BoosterManager>().AddBooster(v.Key, v.Value);
                }
            }

            // The resolved list is sent as JSON, which Newtonsoft writes as an array of Key/Value
            // objects.
            Singleton<MatchStatSender>.get.OnChestClaimed(chestType, JsonConvert.SerializeObject(realContent), gotSC, gotHC);
        }
    }

    public override void FillModelDescription(ModelDescription descriptions) {
    }

    public override void OnModelDownloaded() {
        // Chest setup is handed to UtilScript once the settings have been downloaded.
        UtilScript.TryToInitChest();
    }

    public class BasicChestModel {
        public int minigameLevelRequired;
        public int[] _stepsNeeded;
        public int stepsNeeded;
        public bool showContent;
        public ChestContent content;
        public ChestContent[] modelContent;

        /// <summary>
        /// Config may give either an array or a single value. When the array is absent, the single
        /// stepsNeeded is wrapped once and cached, so stepsNeeded 3 yields [3] on this call and
        /// every later one.
        /// </summary>
        public int[] GetStepsNeeded() {
            if (_stepsNeeded == null) {
                _stepsNeeded = new [] { stepsNeeded};
            }
            return _stepsNeeded;
        }
    }

    public class LevelChestModel : BasicChestModel {

    }

    public class BoosterChestModel : BasicChestModel{
        public int cooldowntime;
        public int timeActive;
    }
}

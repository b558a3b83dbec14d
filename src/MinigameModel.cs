/*
 * Provides minigame tuning from remote settings: move purchases, default booster counts, whether
 * owned boosters are shown, and per-level soft and hard currency rewards. Each level reward uses
 * its own index key when present and the default key otherwise.
 */
using Common.Managers;
using Common.Model;
using UnityEngine;

public class MinigameModel : ModelModule
{
    public class LevelReward {
        public int soft;
        public int hard;

        public LevelReward(int soft, int hard) {
            this.soft = soft;
            this.hard = hard;
        }
    }
    
    string keyShowBoostersOwned                 => "minigame.showownedboosters";
    string keyBuyMovementTimes => "minigame.buymovement.times";
    string keyBuyMovementMoves => "minigame.buymovement.moves";

    /// <summary>
    /// Filled with the level index, for example "level.reward.3".
    /// </summary>
    string keyLevelReward                       => "level.reward.{0}";
    string keyLevelRewardDefault                => "level.reward.default";

    string keyHCLevelReward                     => "level.reward.hc.{0}";
    string keyHCLevelRewardDefault              => "level.reward.hc.default";

    /// <summary>
    /// How many times moves can be bought and how many moves each purchase gives, with defaults of
    /// 1 and 5.
    /// </summary>
    public int buyMovementTimes => settings.GetInt(keyBuyMovementTimes, 1);
    public int buyMovementMoves => settings.GetInt(keyBuyMovementMoves, 5);

    public string BoosterCountKey(string name)
    {
        // For "CrossBooster" the key is "CrossBooster.default.count".
        return string.Format("{0}.default.count", name);
    }

    public bool ShowOwnedBoosters()
    {
        return settings.GetBool(keyShowBoostersOwned, false);
    }

    public LevelReward GetLevelReward(int i) {
        return new LevelReward(GetSoftLevelReward(i), GetHCLevelReward(i));
    }

    public int GetSoftLevelReward(int i) {
        var reward = GetDefaultReward();
        // The per-level key overrides the default when present; its value must parse as an
        // integer, or int.Parse throws.
        if (settings.HasString(string.Format(keyLevelReward, i)))
        {
            reward = int.Parse(settings.GetString(string.Format(keyLevelReward, i)));
        }
        return reward;
    }

    public int GetHCLevelReward(int i) {
        // The default HC reward is read first even when a per-level value exists, so the default
        // key must always hold a valid integer.
        var reward = GetDefaultHCReward();
        if (settings.HasString(string.Format(keyHCLevelReward, i)))
        {
            reward = int.Parse(settings.GetString(string.Format(keyHCLevelReward, i)));
        }
        return reward;
    }

    public int GetDefaultBoosterNumber(string boosterName)
    {
        // Uses "3" when the key is absent.
        return int.Parse(settings.GetString(BoosterCountKey(boosterName), "3"));
    }

    public int GetDefaultReward()
    {
        // No fallback is given here and no default is described in FillModelDescription, so the
        // value must parse as an integer.
        string reward = settings.GetString(keyLevelRewardDefault);
        return int.Parse(reward);
    }

    public int GetDefaultHCReward() {
        string reward = settings.GetString(keyHCLevelRewardDefault);
        return int.Parse(reward);
    }

    public override void FillModelDescription(ModelDescription descriptions)
    {
        descriptions.AddDescription(keyShowBoostersOwned, false);
    }

    public override void OnModelDownloaded()
    {
    }
}

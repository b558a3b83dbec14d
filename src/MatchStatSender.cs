/*
 * Builds analytics events and queues them on the StatsManager. Every event type extends MatchStat,
 * which is a snapshot of energy, soft currency, hard currency and progress together with their
 * deltas. Each event type sets its serversideId in its constructor. Each public reporting method
 * takes a fresh snapshot from GetBaseMatchStat, copies it into the matching event along with its
 * own fields, and enqueues it. BoosterBought and MinigameFinish also log the event as JSON first.
 * The StatsManager is looked up on first use and then cached.
 */
using Facebook.MiniJSON;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

public class MatchStatSender : Singleton<MatchStatSender>
{
    /// <summary>
    /// Common payload of every event. Public field names serve as the JSON keys when JsonConvert
    /// serializes an event, as in the debug logs.
    /// </summary>
    public class MatchStat : Common.Managers.StatsManager.Stat
    {
        public int energy;
        /// <summary>
        /// Each *_delta field holds the change reported with the event, and the field just before
        /// it holds the current total.
        /// </summary>
        public int energy_delta;
        public int gold;
        public int gold_delta;
        /// <summary>
        /// Set from the displayed level number minus one rather than from a separate count.
        /// </summary>
        public int minigames_won;
        public int rooms_unlocked;
        public int hc;
        public int hc_delta;

        /// <summary>
        /// Leaves all eight fields at zero.
        /// </summary>
        public MatchStat()
        {
        }

        public MatchStat(int energy, int energy_delta, int gold, int gold_delta, int minigames_won, int rooms_unlocked, int hc, int hc_delta)
        {
            this.energy = energy;
            this.energy_delta = energy_delta;
            this.gold = gold;
            this.gold_delta = gold_delta;
            this.minigames_won = minigames_won;
            this.rooms_unlocked = rooms_unlocked;
            this.hc = hc;
            this.hc_delta = hc_delta;
        }
    }

    public class MinigameStartStat : MatchStat
    {
        public string room_name;
        public string level_id;
        public int level_number;
        public bool skill_enabled;
        public float skill_value;
        public string skill_difficulty;
        public bool hard;
        public string minigame_id;

        /// <summary>
        /// Takes the eight base values one by one, while the next constructor copies them from an
        /// existing snapshot.
        /// </summary>
        public MinigameStartStat(int energy, int energy_delta, int gold, int gold_delta, int minigames_won, int rooms_unlocked, string room_name, string level_id, int level_number, int hc, int hc_delta, bool skill_enabled, float skill_value, string skill_difficulty, bool hard, string minigame_id) :
            base(energy, energy_delta, gold, gold_delta, minigames_won, rooms_unlocked, hc, hc_delta)
        {
            serversideId = "match3minigameStart";
            this.room_name = room_name;
            this.level_id = level_id;
            this.level_number = level_number;
            this.skill_enabled = skill_enabled;
            this.skill_value = skill_value;
            this.skill_difficulty = skill_difficulty;
            this.hard = hard;
            this.minigame_id = minigame_id;
        }

        public MinigameStartStat(MatchStat stat, string room_name, string level_id, int level_number, bool skill_enabled, float skill_value, string skill_difficulty, bool hard, string minigame_id) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3minigameStart";
            this.room_name = room_name;
            this.level_id = level_id;
            this.level_number = level_number;
            this.skill_enabled = skill_enabled;
            this.skill_value = skill_value;
            this.skill_difficulty = skill_difficulty;
            this.hard = hard;
            this.minigame_id = minigame_id;
        }
    }

    public class BoosterUseEvent : MatchStat
    {
        public string room_name;
        public string level_id;
        public int level_number;
        public int moves_available;
        public int moves_left;
        public int ads_shown;
        public string booster_name;
        public string minigame_id;


        /// <summary>
        /// minigameId is stored in minigame_id, and every other argument goes to the field with the
        /// same name.
        /// </summary>
        public BoosterUseEvent(MatchStat stat, string room_name, string level_id, int level_number, int moves_available, int moves_left, int ads_shown, string booster_name, string minigameId) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3boosterUse";
            this.room_name = room_name;
            this.level_id = level_id;
            this.level_number = level_number;
            this.moves_available = moves_available;
            this.moves_left = moves_left;
            this.ads_shown = ads_shown;
            this.booster_name = booster_name;
            minigame_id = minigameId;
        }
    }

    public class BoosterBoughtEvent : MatchStat
    {
        public string room_name;
        public string level_id;
        public int level_number;
        public int moves_available;
        public int moves_left;
        public int ads_shown;
        public string booster_name;
        public int booster_amount;

        /// <summary>
        /// Unlike BoosterUseEvent, this event has no minigame_id field.
        /// </summary>
        public BoosterBoughtEvent(MatchStat stat, string room_name, string level_id, int level_number, int moves_available, int moves_left, int ads_shown, string booster_name, int booster_amount) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3boosterBoughtEvent";
            this.room_name = room_name;
            this.level_id = level_id;
            this.level_number = level_number;
            this.moves_available = moves_available;
            this.moves_left = moves_left;
            this.ads_shown = ads_shown;
            this.booster_name = booster_name;
            this.booster_amount = booster_amount;
        }
    }

    public class MinigameFinishStat : MatchStat
    {
        public string room_name;
        public string level_id;
        public int level_number;

        public string minigame_id;
        public string finish_state_name;

        public int moves_available;
        public int moves_left;
        public int ads_shown;

        public int win_streak;

        public bool skill_enabled;
        public float skill_value;
        public string skill_difficulty;

        public bool hard;

        /// <summary>
        /// MinigameFinish passes win_streak in after reading it from MinigameManager at call time.
        /// </summary>
        public MinigameFinishStat(MatchStat stat, string room_name, string level_id, int level_number, string finish_state_name,
            int moves_available, int moves_left, int ads_shown, string minigame_id, int win_streak, bool skill_enabled, float skill_value, string skill_difficulty, bool hard) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3minigameFinish";
            this.room_name = room_name;
            this.level_id = level_id;
            this.level_number = level_number;
            this.minigame_id = minigame_id;
            this.finish_state_name = finish_state_name;
            this.moves_available = moves_available;
            this.moves_left = moves_left;
            this.ads_shown = ads_shown;
            this.win_streak = win_streak;
            this.skill_enabled = skill_enabled;
            this.skill_value = skill_value;
            this.skill_difficulty = skill_difficulty;
            this.hard = hard;
        }
    }

    public class GoalFinishStat : MatchStat
    {
        public string room_name;
        public string level_id;
        public int level_number;
        public string minigame_id;

        public int moves_left;

        public string goal_name;
        public float completed_percentage;

        /// <summary>
        /// Sets the same serversideId as MinigameFinishStat, and the two events differ only in
        /// their fields.
        /// </summary>
        public GoalFinishStat(MatchStat stat, string room_name, string level_id, int level_number, int moves_left, string minigame_id, string goal_name, float completed_percentage) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3minigameFinish";
            this.room_name = room_name;
            this.level_id = level_id;
            this.level_number = level_number;
            this.minigame_id = minigame_id;
            this.moves_left = moves_left;
            this.goal_name = goal_name;
            this.completed_percentage = completed_percentage;
        }
    }

    public class FurniturePlacementState : MatchStat
    {
        public string room_name;
        public string furniture_name;

        public FurniturePlacementState(MatchStat stat, string room_name, string furniture_name) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3FurniturePlacement";
            this.room_name = room_name;
            this.furniture_name = furniture_name;
        }
    }

    public class EnterNewWorldEvent : MatchStat
    {
        public string room_name;

        public EnterNewWorldEvent(MatchStat stat, string room_name) :
        base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3EnterNewWorld";
            this.room_name = room_name;
        }
    }

    public class AdRequestEvent : MatchStat
    {
        public string ad_request_purpose;

        public AdRequestEvent(MatchStat stat, string ad_request_purpose) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta,
                 stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3AdRequestEvent";
            this.ad_request_purpose = ad_request_purpose;
        }

    }

    public class PackageGranted : MatchStat
    {
        public string package_name;

        public PackageGranted(MatchStat stat, string package_name) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3GrantPackage";
            this.package_name = package_name;
        }

    }

    public class ChestClaimed : MatchStat
    {
        public string content;
        public string chest_name;

        /// <summary>
        /// chestType is stored in chest_name.
        /// </summary>
        public ChestClaimed(MatchStat stat, string chestType, string content) :
            base(stat.energy, stat.energy_delta, stat.gold, stat.gold_delta, stat.minigames_won, stat.rooms_unlocked, stat.hc, stat.hc_delta)
        {
            serversideId = "match3ChestClaimed";
            this.chest_name = chestType;
            this.content = content;
        }

    }


    /// <summary>
    /// Filled lazily by the statsManager property.
    /// </summary>
    private Common.Managers.StatsManager _statsManager;

    /// <summary>
    /// Reads the current totals from the energy, currency, minigame and level managers at call
    /// time, and all deltas default to 0. For example, with level 12 displayed and no deltas given,
    /// minigames_won is 11 and all three deltas are 0.
    /// </summary>
    public MatchStat GetBaseMatchStat(int energyDelta = 0, int goldDelta = 0, int hcDelta = 0)
    {
        return new MatchStat(Common.Managers.Manager.Get<EnergyManager>().currentEnergy.Value,
                                              energyDelta,
                                              Common.Managers.Manager.Get<CurrencyManager>().currency.Value,
                                              goldDelta,
                                              Common.Managers.Manager.Get<MinigameManager>().GetLevelNumberToShow() - 1,
                                              Common.Managers.Manager.Get<LevelManager>().GetUnlockedLevels(),
                                              Common.Managers.Manager.Get<CurrencyManager>().hardCurrency.Value,
                                              hcDelta);
    }

    /// <summary>
    /// The manager is looked up once and reused. If the lookup returns null, it is tried again on
    /// the next access.
    /// </summary>
    public Common.Managers.StatsManager statsManager
    {
        get
        {
            if (_statsManager == null)
            {
                _statsManager = Common.Managers.Manager.Get<Common.Managers.StatsManager>();
            }

            return _statsManager;
        }
    }

    public void MinigameStart(string room_name, string level_id, int level_number, bool skill_enabled, float skill_value, string skill_difficulty, bool hard, string minigame_id)
    {
        // Start events carry no deltas.
        MinigameStartStat startStat = new MinigameStartStat(
            GetBaseMatchStat(), room_name, level_id, level_number, skill_enabled, skill_value, skill_difficulty, hard, minigame_id);
        statsManager.EnqueueStat(startStat);
    }

    public void BoosterUse(string room_name, string level_id, int level_number, int moves_available, int moves_left, int ads_shown, string boosterName, string minigameId)
    {
        BoosterUseEvent boosterUseEvent = new BoosterUseEvent(
            GetBaseMatchStat(), room_name, level_id, level_number, moves_available, moves_left, ads_shown, boosterName, minigameId);
        statsManager.EnqueueStat(boosterUseEvent);
    }

    public void BoosterBought(string room_name, string level_id, int level_number, int moves_available, int moves_left, int ads_shown, string booster_name, int booster_amount, int cost)
    {
        // The booster cost is reported as the hard-currency delta, and the energy and gold deltas
        // stay 0.
        BoosterBoughtEvent boosterBoughtEvent = new BoosterBoughtEvent(
            GetBaseMatchStat(0, 0, cost), room_name, level_id, level_number, moves_available, moves_left, ads_shown, booster_name, booster_amount);
        UnityEngine.Debug.Log(JsonConvert.SerializeObject(boosterBoughtEvent));
        statsManager.EnqueueStat(boosterBoughtEvent);
    }

    public void MinigameFinish(string room_name, string level_id, int level_number, string finish_state_name,
                               int moves_available, int moves_left, int ads_shown, string minigame_id, int energyDelta, int goldDelta, int hcDelta, bool skill_enabled, float skill_value, string skill_difficulty, bool hard)
    {
        // The three deltas come from the caller. The win streak is read from
        // MinigameManager.currentData when the event is built.
        MinigameFinishStat finishStat = new MinigameFinishStat(GetBaseMatchStat(energyDelta, goldDelta, hcDelta), room_name, level_id, level_number,
                                                               finish_state_name, moves_available, moves_left, ads_shown, minigame_id, Common.Managers.Manager.Get<MinigameManager>().currentData.winStreak, skill_enabled, skill_value, skill_difficulty, hard);
        UnityEngine.Debug.Log(JsonConvert.SerializeObject(finishStat));
        statsManager.EnqueueStat(finishStat);
    }

    public void OnFurniturePlaced(string room_name, string furniture_name, int gold_delta)
    {
        // The stat is queued first. Levels are then saved only when a PlayerDataManager is
        // registered, which Contains checks before Get is called.
        statsManager.EnqueueStat(new FurniturePlacementState(GetBaseMatchStat(0, gold_delta, 0), room_name, furniture_name));
        if (Common.Managers.Manager.Contains<PlayerDataManager>())
        {
            Common.Managers.Manager.Get<PlayerDataManager>().SaveLevels();
        }
    }

    public void OnEnterNewWorld(string room_name)
    {
        statsManager.EnqueueStat(new EnterNewWorldEvent(GetBaseMatchStat(), room_name));
    }

    public void OnAdRequest(string ad_request_purpose, int energy, int hcDelta)
    {
        // The energy argument becomes the energy delta. For example, ShowOutOfEnergyAD passes 1,
        // and the hard-currency purchases pass 0 here with their price as hcDelta.
        statsManager.EnqueueStat(new AdRequestEvent(GetBaseMatchStat(energy, 0, hcDelta), ad_request_purpose));
    }

    public void OnPackageBought(string packageId, int hc_delta)
    {
        // packageId is stored as package_name, and hc_delta becomes the hard-currency delta.
        statsManager.EnqueueStat(new PackageGranted(GetBaseMatchStat(0, 0, hc_delta), packageId));
    }

    public void OnChestClaimed(string chestType, string chestContent, int goldDelta, int hcDelta)
    {
        // Both the gold delta and the hard-currency delta come from the chest, and the energy
        // delta stays 0.
        statsManager.EnqueueStat(new ChestClaimed(GetBaseMatchStat(0, goldDelta, hcDelta), chestType, chestContent));
    }
}

/*
 * Records one-time tutorial funnel events and hands them to the stats system as match statistics,
 * keeping a record of what was already sent in PlayerPrefs. Instance lazily loads the funnel from
 * saved JSON, or creates a new one, and installs the filter that blocks repeated actions.
 * RaiseFunnelEvent runs every filter, queues a stat, marks the action as sent and saves. The stats
 * manager then drains the queue through UpdateAndCheck and GetStat. The funnel is registered with
 * the stats manager only while the tutorial is unfinished.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Common.Managers;
using Common.Utils;
using Newtonsoft.Json;
using UnityEngine;

[System.Serializable]
public class HomeDesignFunnel : StatReporter
{
    /// <summary>
    /// PlayerPrefs key under which Save stores the whole funnel as JSON and LoadFunnel reads it
    /// back.
    /// </summary>
    const           string      START_FUNNEL_KEY = "start_funnel_key";

    static          HomeDesignFunnel _instance;
    
    /// <summary>
    /// Private, so Json.NET's default settings leave it out of Save; stats still queued when the
    /// game closes are not restored.
    /// </summary>
    Queue<FunnelStatsReporterStat>  stats = new Queue<FunnelStatsReporterStat>();
    /// <summary>
    /// NonSerialized keeps delegates out of the JSON, so LoadFunnel must re-add the filter after
    /// every load.
    /// </summary>
    [System.NonSerialized]
    public          HashSet<System.Func<string, bool>> filters = new HashSet<System.Func<string, bool>>();
    
    /// <summary>
    /// Persisted with the funnel, so an action reported in one session stays blocked in later
    /// sessions.
    /// </summary>
    public HashSet<string>  sendedActions = new HashSet<string>();
    
    public static HomeDesignFunnel Instance
    {
        get
        {
            // The first access loads from PlayerPrefs; later accesses reuse the cached object.
            return  _instance != null ? _instance : _instance = LoadFunnel();
        }
    }

    public class FunnelStatsReporterStat : MatchStatSender.MatchStat
    {
        public string action_type;

        public FunnelStatsReporterStat(string action)
        {
            this.serversideId   = "match3StartFunnel";
            this.action_type    = action;

            // A zeroed base stat serves only as a snapshot of the current economy values copied
            // below.
            MatchStatSender.MatchStat   s   = Singleton<MatchStatSender>.get.GetBaseMatchStat(0, 0, 0);

            this.energy         = s.energy;
            this.energy_delta   = s.energy_delta;

            this.gold           = s.gold;
            this.gold_delta     = s.gold_delta;
            this.minigames_won  = s.minigames_won;
            this.rooms_unlocked = s.rooms_unlocked;
        }

    }

    public static HomeDesignFunnel LoadFunnel()
    {
        string  val         = PlayerPrefs.GetString(START_FUNNEL_KEY);
        HomeDesignFunnel    funnel;

        // No saved JSON, as on the first run, starts a funnel with no sent actions.
        if(string.IsNullOrEmpty(val))
        {
            funnel          = new HomeDesignFunnel();
        }
        else
        {
            funnel          = JsonConvert.DeserializeObject<HomeDesignFunnel>(val);
        }

        // Registration depends on the tutorial state at load time.
        if (Manager.Get<TutorialManager>().GetStep() != TutorialEnum.Finish)
        {
            Manager.Get<StatsManager>().AddReporter(funnel);
        }
        
        funnel.filters.Add(funnel.NoEverSended);
        
        return funnel;
    }

    public void Save()
    {
        PlayerPrefs.SetString(START_FUNNEL_KEY, JsonConvert.SerializeObject(this));
    }

    public override StatsManager.Stat GetStat()
    {
        return stats.Dequeue();
    }

    public override bool UpdateAndCheck()
    {
        return stats.Count > 0;
    }

    public void RaiseFunnelEvent(string action)
    {
        foreach (var filter in filters)
        {
            // Every filter must return true; the first false drops the action without queuing or
            // saving.
            if (!filter(action)) return;
        }
        
        Debug.LogError(("Sending: " + action));
        
        stats.Enqueue(new FunnelStatsReporterStat(action));
        // Marking the action before Save makes the saved JSON include it, so NoEverSended rejects
        // it from then on.
        sendedActions.Add(action);
        Save();
    }

    public bool NoEverSended(string action)
    {
        return !sendedActions.Contains(action);
    }
}

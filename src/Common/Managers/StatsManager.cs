using System.Collections.Generic;
using Newtonsoft.Json;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Collects stats: each frame it asks every reporter for a new stat, then logs the queued
    /// stats as "Stat serversideId: json".
    /// </summary>
    public class StatsManager : Manager
    {
        public class Stat
        {
            public string serversideId;
        }

        readonly List<StatReporter> reporters = new List<StatReporter>();
        readonly Queue<Stat> stats = new Queue<Stat>();

        public void AddReporter(StatReporter reporter)
        {
            reporters.Add(reporter);
        }

        public void EnqueueStat(Stat stat)
        {
            stats.Enqueue(stat);
        }

        void Update()
        {
            for (int i = 0; i < reporters.Count; i++)
            {
                if (reporters[i].UpdateAndCheck())
                {
                    EnqueueStat(reporters[i].GetStat());
                }
            }
            while (stats.Count > 0)
            {
                Stat stat = stats.Dequeue();
                Debug.Log("Stat " + stat.serversideId + ": " + JsonConvert.SerializeObject(stat));
            }
        }
    }
}

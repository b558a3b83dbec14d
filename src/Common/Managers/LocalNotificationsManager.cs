/*
 * Records each scheduled notification's id under a new integer key and logs it; cancelling by that
 * key removes the record and logs it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Keeps the scheduled notifications by key; keys start at 1.
    /// </summary>
    public class LocalNotificationsManager : Manager
    {
        readonly Dictionary<int, string> scheduled = new Dictionary<int, string>();
        int lastKey;

        public int ScheduleNotificationQuick(string id, string title, string body, DateTime date, string data)
        {
            // Pre-increment, so the first call returns 1 and the second 2; keys are never reused,
            // even after a cancellation.
            scheduled[++lastKey] = id;
            Debug.LogFormat("Notification {0} ({1}) at {2}: {3} - {4}", lastKey, id, date, title, body);
            return lastKey;
        }

        public void CancelNotificationQuick(int key)
        {
            // An unknown or already cancelled key is ignored without a log.
            if (scheduled.Remove(key))
            {
                Debug.LogFormat("Notification {0} cancelled", key);
            }
        }
    }
}

using System;
using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// An id made once per install and kept in PlayerPrefs.
    /// </summary>
    public static class PlayerId
    {
        private const string KEY = "player_id";

        public static string GetId()
        {
            string id = PlayerPrefs.GetString(KEY, string.Empty);
            if (string.IsNullOrEmpty(id))
            {
                id = Guid.NewGuid().ToString("N");
                PlayerPrefs.SetString(KEY, id);
            }
            return id;
        }
    }
}

/*
 * ModelSettings reads typed values from one string dictionary, and ModelModule is the base whose
 * settings point to it. The model manager calls FillModelDescription while building modules and
 * OnModelDownloaded once a model is applied.
 */
using System.Collections.Generic;
using System.Globalization;
using Common.Model;

namespace Common.Managers
{
    /// <summary>
    /// A part of the game's model. Its settings hold the described defaults, replaced by what the
    /// server sent; all modules share one set of keys.
    /// </summary>
    public abstract class ModelModule
    {
        public ModelSettings settings;

        public virtual void FillModelDescription(ModelDescription descriptions)
        {
        }

        public virtual void OnModelDownloaded()
        {
        }
    }

    public class ModelSettings
    {
        readonly Dictionary<string, string> values;

        public ModelSettings(Dictionary<string, string> values)
        {
            // Keeps the caller's dictionary itself, so later writes to it show through every
            // reader.
            this.values = values;
        }

        public bool HasString(string key)
        {
            return values.ContainsKey(key);
        }

        public string GetString(string key, string defaultValue = null)
        {
            string value;
            return values.TryGetValue(key, out value) ? value : defaultValue;
        }

        public int GetInt(string key, int defaultValue = 0)
        {
            int value;
            // A missing key gives null, which TryParse rejects, so the default is returned; "12"
            // gives 12, "1.5" the default.
            return int.TryParse(GetString(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public bool GetBool(string key, bool defaultValue = false)
        {
            bool value;
            // Only "true" or "false", in any case, parse; "1" falls back to the default.
            return bool.TryParse(GetString(key), out value) ? value : defaultValue;
        }
    }
}

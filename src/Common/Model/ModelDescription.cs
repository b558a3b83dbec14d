using System.Collections.Generic;
using System.Globalization;

namespace Common.Model
{
    /// <summary>
    /// The model's default values, as the modules describe them. The first description of a key
    /// wins.
    /// </summary>
    public class ModelDescription
    {
        public readonly Dictionary<string, string> defaults = new Dictionary<string, string>();

        public void AddDescription(string key, int defaultValue)
        {
            AddDescription(key, defaultValue.ToString(CultureInfo.InvariantCulture));
        }

        public void AddDescription(string key, bool defaultValue)
        {
            AddDescription(key, defaultValue ? "true" : "false");
        }

        public void AddDescription(string key, string defaultValue)
        {
            if (!defaults.ContainsKey(key))
            {
                defaults[key] = defaultValue;
            }
        }
    }
}

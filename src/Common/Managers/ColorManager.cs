using System.Collections.Generic;
using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// The game's named colours.
    /// </summary>
    public class ColorManager : Manager
    {
        public Dictionary<string, Color> _name2Color = new Dictionary<string, Color>();

        /// <summary>
        /// White for a name that has no colour.
        /// </summary>
        public Color GetColorForName(string colorName)
        {
            Color color;
            return _name2Color.TryGetValue(colorName, out color) ? color : Color.white;
        }
    }
}

using UnityEngine;

namespace Common.Managers
{
    /// <summary>
    /// Holds the canvas that the states' UI is placed on.
    /// </summary>
    public class CanvasManager : Manager
    {
        public Canvas canvas;
    }
}

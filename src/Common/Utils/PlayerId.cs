using UnityEngine;

namespace Common.Utils
{
    /// <summary>
    /// The player is known by the device, so a new install finds its data on the server.
    /// </summary>
    public static class PlayerId
    {
        public static string GetId()
        {
            return SystemInfo.deviceUniqueIdentifier;
        }
    }
}

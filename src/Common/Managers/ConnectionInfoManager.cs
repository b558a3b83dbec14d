using System;

namespace Common.Managers
{
    /// <summary>
    /// Where the game's server is. The address is set in the inspector (serverURL) or, when left
    /// empty, taken from the GAME_SERVER_URL environment variable.
    /// </summary>
    public class ConnectionInfoManager : Manager
    {
        public const string SERVER_URL_VARIABLE = "GAME_SERVER_URL";

        public string serverURL;
        public string gameName = "HomeDesign";

        /// <summary>
        /// Always ends with "/", because callers append paths directly.
        /// </summary>
        public string homeURL
        {
            get
            {
                string url = string.IsNullOrEmpty(serverURL) ? Environment.GetEnvironmentVariable(SERVER_URL_VARIABLE) : serverURL;
                if (string.IsNullOrEmpty(url) || url.EndsWith("/"))
                {
                    return url;
                }
                return url + "/";
            }
        }
    }
}

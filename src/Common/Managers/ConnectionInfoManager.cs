namespace Common.Managers
{
    /// <summary>
    /// Where the game's server is, set in the inspector. Callers append paths directly, so it ends
    /// with "/".
    /// </summary>
    public class ConnectionInfoManager : Manager
    {
        public string homeURL;
        public string gameName = "HomeDesign";
    }
}

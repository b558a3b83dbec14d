using System;
using System.IO;
using Host;
using Xunit;

// The game's world is static, as in Unity's player: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the game as the host does, on its own server and data folder in the temporary folder.
    /// </summary>
    public sealed class World : IDisposable
    {
        public string dataPath;
        public StringWriter output;
        readonly string serverUrl = Session.StartServer(0);
        readonly string id = Guid.NewGuid().ToString("N");
        Session session;

        public World()
        {
            Start(true);
        }

        void Start(bool freshInstall)
        {
            if (freshInstall)
            {
                dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + id, Guid.NewGuid().ToString("N"));
            }
            output = new StringWriter();
            session = new Session(dataPath, serverUrl, output);
        }

        public string Run(params string[] commands)
        {
            foreach (string command in commands)
            {
                session.Run(command);
            }
            return output.ToString();
        }

        /// <summary>
        /// Accepts the policy popup and waits for LevelChooser.
        /// </summary>
        public World Started()
        {
            Run("frames 5", "click AcceptButton", "frames 60");
            return this;
        }

        /// <summary>
        /// A second launch on the same server, with the saved data or as a fresh install.
        /// </summary>
        public void Restart(bool freshInstall = false)
        {
            Start(freshInstall);
        }

        public void Dispose()
        {
            GameServer.Stop();
            Directory.Delete(Path.GetDirectoryName(dataPath), true);
        }
    }
}

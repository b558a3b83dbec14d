using System;
using System.IO;
using Host;
using Xunit;

// The game's world is static, as in Unity's player: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Runs the game as the host does, in a folder of its own; Restart plays a second launch on the
    /// same saved data.
    /// </summary>
    public sealed class World : IDisposable
    {
        public readonly string dataPath = Path.Combine(Path.GetTempPath(), "game-tests", Guid.NewGuid().ToString("N"));
        public StringWriter output;
        Session session;

        public World()
        {
            Start();
        }

        void Start()
        {
            output = new StringWriter();
            session = new Session(dataPath, 0, output);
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

        public void Restart()
        {
            session.Stop();
            Start();
        }

        public void Dispose()
        {
            session.Stop();
            Directory.Delete(dataPath, true);
        }
    }
}

using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Threading;
using Common.Managers;
using Host;
using States;
using UniRx;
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
        readonly string gameUrl;
        Session session;

        /// <summary>
        /// A fresh install; toGame, before the game's first frame, gives the URL that the game is
        /// pointed at instead of the server's.
        /// </summary>
        public World(Func<string, string> toGame = null)
        {
            gameUrl = toGame == null ? serverUrl : toGame(serverUrl);
            Start(true);
        }

        void Start(bool freshInstall)
        {
            if (freshInstall)
            {
                dataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + id, Guid.NewGuid().ToString("N"));
            }
            Settle();
            NewProcess();
            output = new StringWriter();
            session = new Session(dataPath, gameUrl, output);
            // The model comes from the server in real time, while the player reads the policy.
            RunUntil(() => Manager.Get<ModelManager>().modelDownloaded, 10000);
        }

        // Lets the requests still on their way reach the launch that sent them, not the next one.
        void Settle()
        {
            if (session != null)
            {
                RunUntil(() => false, 200);
            }
        }

        // Runs frames in real time until done or the time is up: the server answers on its own thread.
        bool RunUntil(Func<bool> done, int milliseconds)
        {
            for (var clock = Stopwatch.StartNew(); !done() && clock.ElapsedMilliseconds < milliseconds;)
            {
                Thread.Sleep(5);
                session.Run("frames 1");
            }
            return done();
        }

        // Each launch is a new process: the game's static state starts over.
        static void NewProcess()
        {
            foreach (string flag in new[] { "iapInited", "checkInProgress" })
            {
                typeof(UtilScript).GetField(flag, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            }
            typeof(LevelChooser).GetField("visited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            typeof(Singleton<ChipBag>).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Minigame.minigameWin = new Subject<bool>();
            typeof(Dialogue).GetField("currentDialogue", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            Dialogue.isDialogActive = false;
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
        /// What these commands print.
        /// </summary>
        public string Shown(params string[] commands)
        {
            int from = output.ToString().Length;
            return Run(commands).Substring(from);
        }

        /// <summary>
        /// Runs frames in real time until done.
        /// </summary>
        public void Wait(Func<bool> done)
        {
            Assert.True(RunUntil(done, 10000));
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
        /// Enters the first house from LevelChooser and waits for its Gameplay state.
        /// </summary>
        public World InHouse()
        {
            Run("click EnterLevel");
            for (int i = 0; i < 100 && !(Manager.Get<StateMachineManager>().currentState is Gameplay); i++)
            {
                Run("frames 10");
            }
            Run("frames 60");
            return this;
        }

        /// <summary>
        /// A second launch on the same server, with the saved data or as a fresh install.
        /// </summary>
        public void Restart(bool freshInstall = false)
        {
            Start(freshInstall);
            Run("frames 60");
        }

        public void Dispose()
        {
            Settle();
            GameServer.Stop();
            Directory.Delete(Path.GetDirectoryName(dataPath), true);
        }
    }
}

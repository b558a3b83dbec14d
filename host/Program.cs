using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
    /// <summary>
    /// Does the Unity player's part: starts the game's server stand-in, builds the main scene, runs
    /// the player loop and takes typed commands from standard input or a file:
    /// click NAME [N], type NAME TEXT, tap X Y (a board slot), touch X Y (the screen, in fractions),
    /// frames N, screen, quit.
    /// Options: --data DIR (persistent data, default .game-data), --port N (server, default 0 = any
    /// free port), --verbose (print every log line).
    /// </summary>
    public static class Program
    {
        public static int Main(string[] args)
        {
            string data = ".game-data", script = null;
            int port = 0;
            bool verbose = false;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--port") port = int.Parse(args[++i]);
                else if (args[i] == "--verbose") verbose = true;
                else script = args[i];
            }

            string url = Session.StartServer(port);
            var session = new Session(Path.GetFullPath(data), url, Console.Out, verbose);
            TextReader input = script == null ? Console.In : new StreamReader(script);
            string line;
            while ((line = input.ReadLine()) != null && session.Run(line))
            {
            }
            GameServer.Stop();
            return 0;
        }
    }

    /// <summary>
    /// One launch of the game on a running server: the scene and the command interpreter.
    /// </summary>
    public class Session
    {
        // The log of the launch before this one stops at this one's start.
        static Application.LogCallback log;
        readonly TextWriter output;
        string stack = "";

        public Session(string dataPath, string serverUrl, TextWriter output, bool verbose = false)
        {
            this.output = output;
            Directory.CreateDirectory(dataPath);
            Application.logMessageReceived -= log;
            log = (text, trace, type) =>
            {
                if (text.StartsWith("State: ")) this.stack = text.Substring(text.IndexOf("(stack: ") + 8).TrimEnd(')');
                if (verbose || text.StartsWith("State: ")) output.WriteLine(text);
            };
            Application.logMessageReceived += log;
            Player.Reset(dataPath);
            MainScene.Build(serverUrl);
            Player.Frame();
        }

        // The server's data folder, found like the resources folder: up from the working folder
        // or from the program's own.
        static string GameServerData()
        {
            foreach (string start in new[] { Directory.GetCurrentDirectory(), AppContext.BaseDirectory })
            {
                for (var dir = new DirectoryInfo(start); dir != null; dir = dir.Parent)
                {
                    string path = Path.Combine(dir.FullName, "stubs", "GameServer", "data");
                    if (Directory.Exists(path)) return path;
                }
            }
            throw new DirectoryNotFoundException("stubs/GameServer/data");
        }

        /// <summary>
        /// Starts the game's server stand-in on 127.0.0.1 (port 0: a free one) and gives its URL.
        /// </summary>
        public static string StartServer(int port)
        {
            return GameServer.Start(port == 0 ? FreePort() : port, GameServerData());
        }

        /// <summary>
        /// A port on 127.0.0.1 that nothing listens on now.
        /// </summary>
        public static int FreePort()
        {
            var probe = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
            probe.Start();
            int port = ((System.Net.IPEndPoint) probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        /// <summary>
        /// Runs one command; false on quit.
        /// </summary>
        public bool Run(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0 || words[0].StartsWith("#")) return true;
            output.WriteLine("> " + line.Trim());
            switch (words[0])
            {
                case "quit":
                    return false;
                case "frames":
                    Player.Frames(int.Parse(words[1]));
                    break;
                case "click":
                    Click(words.Skip(1).ToArray());
                    break;
                case "type":
                    Type(words[1], string.Join(" ", words.Skip(2)));
                    break;
                case "tap":
                    ControlAssistant.main.Tap(int.Parse(words[1]), int.Parse(words[2]));
                    Player.Frame();
                    break;
                case "touch":
                    Touch(float.Parse(words[1], System.Globalization.CultureInfo.InvariantCulture), float.Parse(words[2], System.Globalization.CultureInfo.InvariantCulture));
                    break;
                case "screen":
                    output.Write(Screen());
                    break;
                default:
                    output.WriteLine("unknown command: " + words[0]);
                    break;
            }
            return true;
        }

        /// <summary>
        /// A finger taps the screen at X, Y (fractions of its size): it goes down on the topmost
        /// active element that takes pointer events, as Unity's event system finds it, for a frame,
        /// then comes up.
        /// </summary>
        void Touch(float x, float y)
        {
            var canvas = Manager.Get<CanvasManager>().canvas;
            var target = canvas.GetComponentsInChildren<MonoBehaviour>()
                .LastOrDefault(b => b is UnityEngine.EventSystems.IPointerDownHandler);
            var position = new Vector2(x * UnityEngine.Screen.width, y * UnityEngine.Screen.height);
            UnityEngine.Input.SetTouches(new UnityEngine.Touch { position = position, phase = TouchPhase.Began });
            (target as UnityEngine.EventSystems.IPointerDownHandler)?.OnPointerDown(null);
            Player.Frame();
            UnityEngine.Input.SetTouches(new UnityEngine.Touch { position = position, phase = TouchPhase.Ended });
            (target as UnityEngine.EventSystems.IPointerUpHandler)?.OnPointerUp(null);
            Player.Frame();
            UnityEngine.Input.SetTouches();
        }

        // The button or toggle with that name; a trailing number N picks the Nth of same-named ones.
        void Click(string[] words)
        {
            string name = string.Join(" ", words);
            var named = UnityEngine.Object.FindObjectsOfType<Selectable>().Where(b => (b is Button || b is Toggle) && b.interactable).ToList();
            int nth = 1;
            if (!named.Any(b => b.gameObject.name == name) && words.Length > 1 && int.TryParse(words[words.Length - 1], out nth))
            {
                name = string.Join(" ", words.Take(words.Length - 1));
            }
            var selectable = named.Where(b => b.gameObject.name == name).Skip(nth - 1).FirstOrDefault();
            if (selectable is Button button)
            {
                Player.Guard(button.onClick.Invoke);
            }
            else if (selectable is Toggle toggle)
            {
                toggle.isOn = !toggle.isOn;
                Player.Guard(() => toggle.onValueChanged.Invoke(toggle.isOn));
            }
            else
            {
                output.WriteLine("no active button named " + name);
                return;
            }
            Player.Frame();
        }

        // Types the text into the active input field with that name and ends its edit.
        void Type(string name, string value)
        {
            var field = UnityEngine.Object.FindObjectsOfType<InputField>().FirstOrDefault(f => f.gameObject.name == name && f.interactable);
            if (field == null)
            {
                output.WriteLine("no active input field named " + name);
                return;
            }
            field.text = value;
            Player.Guard(() => field.onEndEdit.Invoke(value));
            Player.Frame();
        }

        /// <summary>
        /// The state stack and what the active UI shows: texts and buttons, in tree order.
        /// </summary>
        string Screen()
        {
            var text = new StringWriter();
            text.WriteLine("states: " + stack);
            var canvas = Manager.Get<CanvasManager>().canvas.transform;
            Print(canvas, text, 0);
            return text.ToString();
        }

        static void Print(Transform node, TextWriter text, int depth)
        {
            if (!node.gameObject.activeSelf) return;
            var shown = new List<string>();
            var button = node.GetComponent<Button>();
            if (button != null) shown.Add(button.interactable ? "[button]" : "[button, disabled]");
            var toggle = node.GetComponent<Toggle>();
            if (toggle != null) shown.Add(toggle.isOn ? "[toggle, on]" : "[toggle, off]");
            var input = node.GetComponent<InputField>();
            if (input != null) shown.Add("[input \"" + input.text + "\"]");
            var label = node.GetComponent<Text>();
            if (label != null && !string.IsNullOrEmpty(label.text)) shown.Add("\"" + label.text + "\"");
            var tmp = node.GetComponent<TMPro.TextMeshProUGUI>();
            if (tmp != null && !string.IsNullOrEmpty(tmp.text)) shown.Add("\"" + tmp.text + "\"");
            if (shown.Count > 0 || depth == 1)
            {
                text.WriteLine(new string(' ', depth * 2) + node.name + " " + string.Join(" ", shown));
            }
            foreach (Transform child in node)
            {
                Print(child, text, depth + 1);
            }
        }
    }
}

// Stand-in for the game's server: player data (match/...), feedback, the model and the level archive, served on 127.0.0.1 from a data folder.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Formats.Tar;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;

/// <summary>
/// Answers on a background thread, one request at a time. Player data is kept in memory per
/// playerId while the server runs, and so are the feedback forms received; the model is
/// dataFolder/model.json; "Files/x.tar.gz" is the file itself or, when absent, the folder "x"
/// packed on the fly.
/// </summary>
public static class GameServer
{
    static readonly Dictionary<string, string> fieldOfRequest = new Dictionary<string, string>
    {
        { "setlevels", "levels" },
        { "setminigameprogress", "minigame_progress" },
        { "setboosters", "boosters" },
        { "settutorialfinished", "tutorial" },
        { "DebugAppsFlyerRegistration", "appsflyer_registration" },
    };

    static readonly Dictionary<string, Dictionary<string, string>> players = new Dictionary<string, Dictionary<string, string>>();
    public static readonly List<NameValueCollection> feedback = new List<NameValueCollection>();
    static HttpListener listener;
    static Thread thread;
    static string dataFolder;
    static string baseUrl;

    /// <summary>
    /// Returns the base URL (ending with "/") to give the game as its server address.
    /// </summary>
    public static string Start(int port, string dataFolder)
    {
        GameServer.dataFolder = dataFolder;
        baseUrl = "http://127.0.0.1:" + port + "/";
        listener = new HttpListener();
        listener.Prefixes.Add(baseUrl);
        listener.Start();
        HttpListener running = listener;
        thread = new Thread(() => Serve(running)) { IsBackground = true, Name = "GameServer" };
        thread.Start();
        return baseUrl;
    }

    public static void Stop()
    {
        listener.Close();
        thread.Join();
        lock (players)
        {
            players.Clear();
            feedback.Clear();
        }
    }

    static void Serve(HttpListener running)
    {
        for (;;)
        {
            HttpListenerContext context;
            try
            {
                context = running.GetContext();
            }
            catch (Exception)
            {
                return;
            }
            try
            {
                Handle(context);
            }
            catch (Exception e)
            {
                // Answering fails too when the client or the listener (a stopped server) has gone.
                try
                {
                    Respond(context, 500, Encoding.UTF8.GetBytes(e.Message));
                }
                catch (Exception)
                {
                }
            }
        }
    }

    static void Handle(HttpListenerContext context)
    {
        HttpListenerRequest request = context.Request;
        NameValueCollection form = HttpUtility.ParseQueryString(request.Url.Query);
        if (request.HasEntityBody)
        {
            using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8))
            {
                form.Add(HttpUtility.ParseQueryString(reader.ReadToEnd()));
            }
        }

        string path = request.Url.AbsolutePath.Trim('/');
        byte[] body = null;
        if (path.StartsWith("match/"))
        {
            string text = Match(path.Substring("match/".Length), form);
            body = text == null ? null : Encoding.UTF8.GetBytes(text);
        }
        else if (path == "feedback/send")
        {
            lock (players)
            {
                feedback.Add(form);
            }
            body = Encoding.UTF8.GetBytes("true");
        }
        else if (path == "model/getmodel")
        {
            body = File.ReadAllBytes(Path.Combine(dataFolder, "model.json"));
        }
        else if (path == "DownloadFile/Path" && form["filePath"] != null)
        {
            body = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(baseUrl + "Files/" + form["filePath"]));
        }
        else if (path.StartsWith("Files/"))
        {
            body = ReadFile(Path.Combine(dataFolder, path.Substring("Files/".Length)));
        }
        Respond(context, body == null ? 404 : 200, body ?? Encoding.UTF8.GetBytes("not found: " + path));
    }

    /// <summary>
    /// getfullplayerdata answers the stored fields as a JSON object of strings, or null for a
    /// player with none but the registration; the set... requests store their values.
    /// </summary>
    static string Match(string request, NameValueCollection form)
    {
        string playerId = form["playerId"] ?? string.Empty;
        lock (players)
        {
            Dictionary<string, string> player;
            if (!players.TryGetValue(playerId, out player))
            {
                player = new Dictionary<string, string>();
            }

            string field;
            if (request == "getfullplayerdata")
            {
                // A registration alone keeps the player unknown: the game has saved none of its data.
                return player.Keys.Any(key => key != "appsflyer_registration") ? JsonConvert.SerializeObject(player) : "null";
            }
            else if (request == "setfullcurrency")
            {
                player["hc"] = form["hc"];
                player["sc"] = form["sc"];
            }
            else if (request == "setcurrency" && (form["type"] == "hc" || form["type"] == "sc"))
            {
                player[form["type"]] = form["value"];
            }
            else if (fieldOfRequest.TryGetValue(request, out field))
            {
                player[field] = form["value"] ?? "true";
            }
            else
            {
                return null;
            }
            players[playerId] = player;
            return "true";
        }
    }

    static byte[] ReadFile(string file)
    {
        if (File.Exists(file))
        {
            return File.ReadAllBytes(file);
        }
        string folder = file.EndsWith(".tar.gz") ? file.Substring(0, file.Length - ".tar.gz".Length) : null;
        if (folder == null || !Directory.Exists(folder))
        {
            return null;
        }
        using (MemoryStream memory = new MemoryStream())
        {
            using (GZipStream gzip = new GZipStream(memory, CompressionLevel.Optimal, true))
            using (TarWriter writer = new TarWriter(gzip, TarEntryFormat.Ustar, false))
            {
                foreach (string entry in Directory.GetFiles(folder, "*", SearchOption.AllDirectories))
                {
                    writer.WriteEntry(entry, Path.GetRelativePath(folder, entry).Replace('\\', '/'));
                }
            }
            return memory.ToArray();
        }
    }

    static void Respond(HttpListenerContext context, int status, byte[] body)
    {
        context.Response.StatusCode = status;
        context.Response.ContentLength64 = body.Length;
        context.Response.OutputStream.Write(body, 0, body.Length);
        context.Response.Close();
    }
}

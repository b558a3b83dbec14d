/*
 * Runs the game against its server, either directly or through a proxy, and checks what goes
 * through: the model, saved player data, the level archive, the AppsFlyer registration, and a
 * launch with the server stopped. Saves and downloads finish on their own schedule, so the tests
 * poll with world.Wait, often resending a request inside the condition. Reflection reaches
 * GameServer's private static listener and data folder to cut the server off or to serve other
 * files. ModelAfterPlayerData forwards every request and holds model requests until the player
 * data has been answered.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Common.Managers;
using Common.Utils;
using Host;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The jobs that go through the game's server: the model, player data, the level archive and
    /// the AppsFlyer registration; and the game without its server.
    /// </summary>
    public class ServerTests
    {
        [Fact]
        public void TheServersModelReplacesTheDescribedStartingCoins()
        {
            // The install's registration reaches the server before the game's first frame, and the
            // model reaches the game after the player's data, as a large model does.
            using (var proxy = new ModelAfterPlayerData())
            using (var world = new World(url =>
            {
                // Runs before the game's first frame. The registration goes straight to the
                // server, and the returned proxy address is the one the game uses.
                new HttpClient().GetStringAsync(url + "match/DebugAppsFlyerRegistration?playerId=" + PlayerId.GetId()).Wait();
                return proxy.Start(url);
            }))
            {
                // Waits for the model that the proxy holds back.
                world.Wait(() => Manager.Get<ModelManager>().modelDownloaded);
                world.Run("click AcceptButton", "frames 60");
                // CurrencyModel describes 600; data/model.json sends 1000.
                Assert.Equal(1000, Manager.Get<CurrencyManager>().currency.Value);
            }
        }

        [Fact]
        public void CoinsAndBoostersSavedToTheServerAreRecoveredByANewInstall()
        {
            using (var world = new World().Started())
            {
                var wallet = Manager.Get<CurrencyManager>();
                PlayerDataManager.PlayerData saved = null;
                // Each poll asks again for the stored data. The callback may land on a later poll,
                // so the check reads the last answer received.
                Func<int, bool> serverHolds = coins =>
                {
                    Manager.Get<PlayerDataManager>().AsyncGetFullData(data => saved = data);
                    return saved != null && saved.sc == coins.ToString();
                };
                // Saves are not ordered: lets the starting coins land before the next change.
                world.Wait(() => serverHolds(wallet.currency.Value));
                wallet.AddCurrency(250);
                Manager.Get<BoosterManager>().AddBooster("GloveBooster", 4);
                int gloves = Manager.Get<BoosterManager>().GetBoosterCount("GloveBooster");
                // The boosters field is JSON text, and the glove count is matched inside it.
                world.Wait(() => serverHolds(wallet.currency.Value) && saved.boosters?.Contains("\"GloveBooster\":" + gloves) == true);

                int coins = wallet.currency.Value;
                // The new install's first launch finds the server unreachable; the next one recovers.
                int port = new Uri(Manager.Get<ConnectionInfoManager>().homeURL).Port;
                ((HttpListener) typeof(GameServer).GetField("listener", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null)).Close();
                world.Restart(true);
                Session.StartServer(port);
                // The second launch reaches the restarted server, and the wait ends once the
                // recovered coins match.
                world.Restart();
                world.Wait(() => Manager.Get<CurrencyManager>().currency.Value == coins);
                Assert.Equal(gloves, Manager.Get<BoosterManager>().GetBoosterCount("GloveBooster"));
            }
        }

        [Fact]
        public void ALevelMapFromTheServersArchiveIsUsedFromTheNextLaunch()
        {
            using (var world = new World().Started())
            {
                var download = Manager.Get<LevelDownloadManager>();
                // Once unpacked, the archive has left levelMap under persistentDataPath.
                world.Wait(() => download.isUnpacked);
                Assert.True(System.IO.File.Exists(System.IO.Path.Combine(Application.persistentDataPath, "levelMap")));

                world.Restart();
                // The server's map names the game's levels, as the built-in one does.
                Assert.Equal("Levels/level8", Manager.Get<MinigameManager>().indexToFile[8]);
                Assert.NotNull(Manager.Get<MinigameManager>().GetDesignAt(8));

                // A broken archive ends the download too.
                FieldInfo dataFolder = typeof(GameServer).GetField("dataFolder", BindingFlags.NonPublic | BindingFlags.Static);
                string served = Path.Combine(world.dataPath, "served");
                Directory.CreateDirectory(Path.Combine(served, "HomeDesign"));
                File.Copy(Path.Combine((string) dataFolder.GetValue(null), "model.json"), Path.Combine(served, "model.json"));
                File.WriteAllText(Path.Combine(served, "HomeDesign", "Levels.tar.gz"), "broken");
                dataFolder.SetValue(null, served);
                world.Restart();
                // isUnpacked still turns true, so the download ends instead of waiting.
                world.Wait(() => Manager.Get<LevelDownloadManager>().isUnpacked);
            }
        }

        [Fact]
        public void TheAppsFlyerRegistrationReachesTheServerOncePerInstall()
        {
            int sent = 0;
            // Counts each log line for the registration event sent.
            Application.LogCallback count = (text, trace, type) => sent += text == "SEND: af_complete_registration" ? 1 : 0;
            Application.logMessageReceived += count;
            try
            {
                using (var world = new World().Started())
                {
                    string stored = null;
                    var query = new Dictionary<string, object> { { "playerId", PlayerId.GetId() } };
                    // Polls the server's player data until the registration flag is stored, so the
                    // restart finds it.
                    world.Wait(() =>
                    {
                        SimpleRequestMaker.MakeRequest(Manager.Get<ConnectionInfoManager>().homeURL, "match/getfullplayerdata", query, r => stored = r.text, e => { });
                        return stored != null && stored.Contains("\"appsflyer_registration\":\"true\"");
                    });
                    world.Restart();
                    // The second launch sends nothing, which leaves one event in all.
                    Assert.Equal(1, sent);
                }
            }
            finally
            {
                // Removed in finally, so logs from later tests are not counted.
                Application.logMessageReceived -= count;
            }
        }

        [Fact]
        public void WithoutTheServerTheGameStartsOnTheDescribedModelAndFailedSavesLeaveItRunning()
        {
            using (var world = new World())
            {
                // Lets the first launch's answers land before the server goes.
                world.Wait(() => Manager.Get<ModelManager>().modelDownloaded);
                // Stopped only after the first launch's answers have landed; the new install then
                // runs with no server.
                GameServer.Stop();
                world.Restart(true);
                var model = Manager.Get<ModelManager>();
                bool failed = false;
                // Polls the model's error check until it reports that the download failed.
                world.Wait(() =>
                {
                    model.CheckModelDownloadError(error => failed = true);
                    return failed;
                });
                // With no model, loading stays on the policy popup. Accepting still reaches the
                // level chooser with the described 600 coins.
                Assert.Contains("states: InitialLoading, PolicyPopupState", world.Run("screen"));

                Assert.Contains("states: LevelChooser", world.Run("click AcceptButton", "frames 60", "screen"));
                var wallet = Manager.Get<CurrencyManager>();
                Assert.Equal(600, wallet.currency.Value);
                // The skill model applies without "skill.difficulty.default", so a game's end counts.
                var skill = Manager.Get<PlayerSkillManager>();
                // A won game with no moves or boosters raises skill above 0.
                skill.RecalculateSkillValue(PlayerType.Normal, true, 0, 0, new Dictionary<string, int>());
                Assert.True(skill.GetSkillValue() > 0);

                // The save's request fails and comes back; the coins stay.
                bool saveFailed = false;
                // Watches the logs for the currency save's endpoint; after that failure the coins
                // stay at 700.
                Application.LogCallback seen = (text, trace, type) => saveFailed |= text.Contains("match/setfullcurrency");
                Application.logMessageReceived += seen;
                wallet.AddCurrency(100);
                world.Wait(() => saveFailed);
                Application.logMessageReceived -= seen;
                Assert.Equal(700, wallet.currency.Value);
                Assert.Contains("states: LevelChooser", world.Run("screen"));
            }
        }

        /// <summary>
        /// Passes the game's requests on to the server, holding the model back until the player's
        /// data has been answered.
        /// </summary>
        sealed class ModelAfterPlayerData : IDisposable
        {
            readonly HttpListener listener = new HttpListener();
            /// <summary>
            /// Set once the player data answer has been passed back; model requests wait on it.
            /// </summary>
            readonly ManualResetEventSlim dataAnswered = new ManualResetEventSlim();
            readonly HttpClient client = new HttpClient();

            public string Start(string server)
            {
                string url = "http://127.0.0.1:" + Session.FreePort() + "/";
                listener.Prefixes.Add(url);
                listener.Start();
                // Accept loop. Each request gets its own task, so a held model request does not
                // block the player data request it is waiting for.
                Task.Run(async () =>
                {
                    while (listener.IsListening)
                    {
                        HttpListenerContext context = await listener.GetContextAsync();
                        _ = Task.Run(() => Pass(context, server));
                    }
                });
                return url;
            }

            async Task Pass(HttpListenerContext context, string server)
            {
                // Path and query without the leading slash, appended to the server's base URL.
                string path = context.Request.Url.PathAndQuery.TrimStart('/');
                if (path.StartsWith(AbstractModelManager.MODEL_PATH))
                {
                    // Waits at most 10 seconds; after that the model request is passed on anyway.
                    dataAnswered.Wait(10000);
                }
                // The body streams through, and every request is forwarded as a POST with its
                // original content type.
                var content = new StreamContent(context.Request.InputStream);
                content.Headers.TryAddWithoutValidation("Content-Type", context.Request.ContentType);
                using (HttpResponseMessage response = await client.PostAsync(server + path, content))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    context.Response.StatusCode = (int) response.StatusCode;
                    context.Response.OutputStream.Write(body, 0, body.Length);
                    context.Response.Close();
                }
                // Set only after the answer is written, so the model's answer always follows it.
                if (path.StartsWith("match/getfullplayerdata"))
                {
                    dataAnswered.Set();
                }
            }

            public void Dispose()
            {
                // Closing the listener stops IsListening, which ends the accept loop.
                listener.Close();
            }
        }
    }
}

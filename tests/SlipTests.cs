/*
 * Checks, through scripted World sessions, the level-gated booster chest and its cooldown, the
 * developer panel's effect on chip weights, model refreshes that succeed or fail, feedback
 * delivery to the test server, and the stat lines logged for booster use and purchase. Several
 * tests steer the game by writing PlayerPrefs or a private static field before a Restart or
 * refresh, so the code that runs next reads them. Refreshes are forced with
 * StopCoroutinesAndDownload and awaited in real time through World.Wait.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Text.RegularExpressions;
using Common.Managers;
using Common.Utils;
using States;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The booster chest's window, the developer panel, the model refresh, feedback and the booster
    /// reports.
    /// </summary>
    public class SlipTests
    {
        /// <summary>
        /// Looked up on every use, so it follows the state machine of the current launch.
        /// </summary>
        static StateMachineManager Machine => Manager.Get<StateMachineManager>();

        // The server's booster chest waits for level 2; its booster is the Glove, as a launch may draw it.
        [Fact]
        public void TheBoosterChestCountsNoUseBeforeItsLevelAndALaunchInItsCooldownOpensNoWindow()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                // Seeding only boosterToUse, with no timers, fixes the chest's booster to the
                // Glove for the next launch.
                PlayerPrefs.SetString("booster.chest.timers", "{'boosterToUse':'GloveBooster'}");
                world.Restart();
                // The Glove is used on tile 3,3 while the player is still on level 1, below the
                // chest's level.
                world.InHouse().Run("click Minigame", "frames 30", "click PlayButton", "frames 200",
                    "click BoosterCounter(Clone)", "frames 20", "tap 3 3", "frames 200");
                // A use below the chest's level adds no progress.
                Assert.Equal(0, Manager.Get<ChestManager>().boosterChest.GetCurrentProgress());
                // Winning here takes the shown level to 2 for the following launch.
                world.Run("click WinCheat", "frames 200", "click MainButton", "frames 300");

                // Claimed an hour ago, a minute of cooldown left.
                double now = Misc.GetTimeStampDouble();
                // Doubled braces are literal braces of the JSON in this interpolated string; both
                // ends are offsets from the same Misc.GetTimeStampDouble reading.
                PlayerPrefs.SetString("booster.chest.timers", $"{{'boosterToUse':'GloveBooster','cooldowntimeEnd':{now + 60},'boosterEnd':{now - 3600}}}");
                world.Restart();
                Assert.Equal(2, Manager.Get<MinigameManager>().GetLevelNumberToShow());
                // During the cooldown the launch opens no window, so the timer reads empty even at
                // level 2.
                Assert.Equal("", Manager.Get<ChestManager>().boosterChest.GetTimer());
            }
        }

        // Level 2 is reached after the launch, so the launch opened no window; the Glove is level 2's only booster.
        [Fact]
        public void TheDailyRefreshOpensTheBoosterChestsWindowOnceItsLevelIsReachedAndAUseCountsOnce()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                world.InHouse().Run("click Minigame", "frames 30", "click PlayButton", "frames 200", "click WinCheat", "frames 200", "click MainButton", "frames 300");
                var chest = Manager.Get<ChestManager>().boosterChest;
                Assert.Equal("", chest.GetTimer());
                var model = Manager.Get<ModelManager>();
                // The current timeToRefresh is kept, so the wait below ends only once a new
                // refresh has set a later one.
                double due = model.timeToRefresh;
                model.StopCoroutinesAndDownload(); // as the daily check does
                world.Wait(() => model.timeToRefresh > due);
                // The refresh opens the window, so the timer parses as a TimeSpan of 23 to 24
                // hours.
                Assert.InRange(System.TimeSpan.Parse(chest.GetTimer()).TotalHours, 23, 24);
                world.Run("click Minigame", "frames 30", "click PlayButton", "frames 200", "click BoosterCounter(Clone)", "frames 20", "tap 2 2", "frames 200");
                // This single Glove use on tile 2,2 counts as exactly one step of progress.
                Assert.Equal(1, chest.GetCurrentProgress());
            }
        }

        [Fact]
        public void DevSettingsAcceptedUneditedKeepTheChipWeights()
        {
            using (var world = new World().Started().InHouse())
            {
                var bag = Singleton<ChipBag>.get;
                bag.broomProb = 5f; // as a level with brooms leaves it
                // Accepting the panel without edits must leave grayBombProb at the 2 passed here
                // and simpleChipProb at 94, with the broom weight already at 5.
                bag.SetValues(100, 1, 2f, 99f, null);
                world.Run("click DevSettings", "frames 10", "click Accept", "frames 10");
                Assert.IsType<Gameplay>(Machine.currentState);
                Assert.Equal(2f, bag.grayBombProb);
                Assert.Equal(94f, bag.simpleChipProb);
            }
        }

        [Fact]
        public void AModelRefreshLeavesEachShopOfferOnce()
        {
            using (var world = new World().Started().InHouse())
            {
                var model = Manager.Get<ModelManager>();
                double due = model.timeToRefresh;
                model.StopCoroutinesAndDownload(); // as the daily check does
                world.Wait(() => model.timeToRefresh > due);
                string shop = world.Shown("click Shop", "frames 3", "screen");
                // Exactly two of each button are expected after the refresh; the space before the
                // bracket keeps the Buy pattern from also matching BuyBundle.
                Assert.Equal(2, Regex.Matches(shop, "Buy \\[button\\]").Count);
                Assert.Equal(2, Regex.Matches(shop, "BuyBundle \\[button\\]").Count);
            }
        }

        [Fact]
        public void AModelRefreshThatFailsKeepsTheShopsOffers()
        {
            using (var world = new World().Started().InHouse())
            {
                // The server answers a broken model from now on.
                File.WriteAllText(Path.Combine(world.dataPath, "model.json"), "{");
                // The server's private static dataFolder is pointed at the world's folder, so it
                // serves the broken model.json written above.
                typeof(GameServer).GetField("dataFolder", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, world.dataPath);
                var model = Manager.Get<ModelManager>();
                string error = null;
                model.StopCoroutinesAndDownload();
                // CheckModelDownloadError is polled each frame until its callback reports an
                // error.
                world.Wait(() => { model.CheckModelDownloadError(e => error = e); return error != null; });
                // The failed refresh leaves the shop's two Buy buttons in place.
                Assert.Equal(2, Regex.Matches(world.Shown("click Shop", "frames 3", "screen"), "Buy \\[button\\]").Count);
            }
        }

        [Fact]
        public void FeedbackReachesTheServerWithTheAddressOnlyWhenOneIsGiven()
        {
            using (var world = new World().Started().InHouse())
            {
                world.Run("click Settings", "frames 30", "click Support", "click Send");
                // Delivery is asynchronous, so the test waits until the server has recorded the
                // message.
                world.Wait(() => GameServer.feedback.Count == 1);
                // With no address entered, the mail field reaches the server as null.
                Assert.Null(GameServer.feedback[0]["mail"]);
                Assert.Equal("Describe your problem", GameServer.feedback[0]["content"]);
                Assert.Equal("HomeDesign", GameServer.feedback[0]["gamename"]);

                world.Run("click Support");
                ((FeedbackState) Machine.currentState).connector.mail.text = "";
                world.Run("click Send");
                world.Wait(() => GameServer.feedback.Count == 2);
                Assert.Null(GameServer.feedback[1]["mail"]);
                Assert.Equal("Describe your problem", GameServer.feedback[1]["content"]);
            }
        }

        // The server's model sells three Gloves for 30 diamonds; a new player has 5.
        [Fact]
        public void BoosterUsesAndPurchasesAreReportedAndTooFewDiamondsBuyNone()
        {
            var stats = new List<string>();
            // Only lines that start with the booster stat prefix are collected; the handler is
            // removed in finally, so later tests never receive it.
            Application.LogCallback log = (text, trace, type) =>
            {
                if (text.StartsWith("Stat match3booster")) stats.Add(text);
            };
            Application.logMessageReceived += log;
            try
            {
                using (var world = new World().Started())
                {
                    world.Run("click SkipTutorial");
                    world.InHouse().Run("click Minigame", "frames 30", "click PlayButton", "frames 200");
                    var boosters = Manager.Get<BoosterManager>();
                    // Adds whatever brings the Glove count to exactly one, so the first use leaves
                    // none.
                    boosters.AddBooster("GloveBooster", 1 - boosters.GetBoosterCount("GloveBooster"));
                    const string glove = "\"booster_name\":\"GloveBooster\"";
                    world.Run("click BoosterCounter(Clone)", "frames 20", "tap 3 3", "frames 200");
                    // Assert.Single checks that exactly one stat has been logged so far and
                    // returns it.
                    Assert.Contains("Stat match3boosterUse: ", Assert.Single(stats));
                    Assert.Contains(glove, stats[0]);

                    // 25 added to a new player's 5 makes 30, the price of three Gloves, so the
                    // purchase leaves 0.
                    Manager.Get<CurrencyManager>().AddHardCurrency(25);
                    world.Run("click BoosterCounter(Clone)", "frames 20", "click Offer(Clone)", "frames 20");
                    Assert.Equal(3, boosters.GetBoosterCount("GloveBooster"));
                    Assert.Equal(0, Manager.Get<CurrencyManager>().hardCurrency.Value);
                    Assert.Contains("Stat match3boosterBoughtEvent: ", stats[1]);
                    Assert.Contains(glove + ",\"booster_amount\":3", stats[1]);

                    // Gloves go back to zero with no diamonds, so the offer is refused and no
                    // third stat is logged.
                    boosters.AddBooster("GloveBooster", -3);
                    world.Run("click BoosterCounter(Clone)", "frames 20");
                    Assert.Contains("\"NO DIAMONDS\"", world.Shown("click Offer(Clone)", "frames 20", "screen"));
                    Assert.Equal(0, boosters.GetBoosterCount("GloveBooster"));
                    Assert.Equal(2, stats.Count);
                }
            }
            finally
            {
                Application.logMessageReceived -= log;
            }
        }
    }
}

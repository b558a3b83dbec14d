/*
 * Drives the game's meta systems through a World host: energy, the level and booster chests, the
 * tutorial, rate-us prompts, house purchases and the skill model, checking what survives a
 * World.Restart. ServeChests puts chest settings into the chest model as a server answer would and
 * runs its download handler, so the chest tests call it again after each restart, before reading
 * the chests. Win drives the UI from the house through a minigame and its win button and returns
 * the final screen text, which the tests search for labels. Managers are fetched again after each
 * restart, so the asserts read the new launch's instances.
 */
using System.Collections.Generic;
using System.Globalization;
using Common.Managers;
using Common.Utils;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MetaTests
    {
        // The chests' settings as the game's server would send them; the chests take them.
        static void ServeChests()
        {
            // The level chest's steps come as a list, [2,3]: the tests see 2 as the first goal and
            // 3 after a claim. The booster chest needs 2 steps, stays open 3600 seconds and cools
            // down for 600.
            var model = Manager.Get<ModelManager>().chest;
            model.settings = new ModelSettings(new Dictionary<string, string>
            {
                { ChestModel.levelChestKey, "{'_stepsNeeded':[2,3],'content':{'content':{'SC':100,'GloveBooster':1}}}" },
                { ChestModel.boosterChestKey, "{'stepsNeeded':2,'timeActive':3600,'cooldowntime':600,'content':{'content':{'HC':1}}}" }
            });
            // As on a first launch that got this model: a later model leaves a chest's pending content.
            Manager.Get<ChestManager>().levelChest.chestContent = Manager.Get<ChestManager>().boosterChest.chestContent = null;
            // Runs the model's download handler, which passes these settings on to both chests.
            model.OnModelDownloaded();
        }

        /// <summary>
        /// Read through the manager on each use, so after a restart it gives the new launch's
        /// chest.
        /// </summary>
        static LevelChest LevelChest => Manager.Get<ChestManager>().levelChest;

        // From the house: plays the next minigame and wins it with the minigame's win button.
        static string Win(World world)
        {
            // The trailing screen command puts the screen's contents into the returned text, where
            // callers look for labels such as Progress "1/2".
            return world.Shown("click Minigame", "frames 60", "click PlayButton", "frames 200", "click WinCheat", "frames 200",
                "click MainButton", "frames 300", "screen");
        }

        [Fact]
        public void EnergyIsRefusedWhenEmptyRecoveredWhileAwaySpentOnAMinigameAndFreeInTheInfiniteWindow()
        {
            using (var world = new World().Started())
            {
                var energy = Manager.Get<EnergyManager>();
                // Six decreases bring the bar to 0, as the next assert requires, so the minigame
                // button answers with the out-of-energy popup.
                for (int i = 0; i < 6; i++)
                {
                    energy.DecreaseEnergy();
                }
                Assert.Equal(0, energy.currentEnergy.Value);
                world.InHouse();
                Assert.Contains("\"OUT OF ENERGY\"", world.Shown("click Minigame", "frames 60", "screen"));

                // Closed with the next refill due 2.5 refill times ago: three points on the next launch.
                PlayerPrefs.SetString("energy_time", (Misc.GetTimeStampDouble() - 2.5 * energy.GetRecoveryTime()).ToString());
                world.Restart();
                energy = Manager.Get<EnergyManager>();
                Assert.Equal(3, energy.currentEnergy.Value);
                // Worked: refills fell due 2.5, 1.5 and 0.5 recovery times ago, giving the three
                // points, and the next is due 0.5 ahead. That is why the wait lies between 0 and
                // half a recovery time.
                Assert.InRange(energy.GetTimeToEnergy().TotalSeconds, 0, energy.GetRecoveryTime() / 2);
                world.InHouse();
                // Starting a level spends one point: 3 becomes 2.
                Assert.Contains("push Minigame", world.Shown("click Minigame", "frames 60", "click PlayButton", "frames 200"));
                Assert.Equal(2, energy.currentEnergy.Value);

                // While the infinite window is open, a decrease leaves the count at 2. Moving the
                // window's end one second into the past makes the next decrease spend again, 2 to
                // 1.
                energy.SetInfiniteEnergy();
                energy.DecreaseEnergy();
                Assert.Equal(2, energy.currentEnergy.Value);
                PlayerPrefs.SetString("energy_infinite_end", (Misc.GetTimeStampDouble() - 1).ToString());
                energy.DecreaseEnergy();
                Assert.Equal(1, energy.currentEnergy.Value);

                // With the infinite window set after Clear, TryToUseEnergy succeeds and the count
                // reads 0 afterwards.
                energy.Clear();
                energy.SetInfiniteEnergy();
                Assert.True(energy.TryToUseEnergy());
                Assert.Equal(0, energy.currentEnergy.Value);
            }
        }

        [Fact]
        public void LevelChestCountsWinsAcrossALaunchAndItsClaimGrantsTheContentAndRaisesTheGoal()
        {
            using (var world = new World().Started())
            {
                // The first win is counted against the served goal of 2: it shows 1/2 and the
                // chest is not yet claimable.
                ServeChests();
                world.InHouse();
                Assert.Contains("Progress \"1/2\"", Win(world));
                Assert.False(LevelChest.IsReadyToClaim());

                // Progress survives a launch: after the restart and a fresh ServeChests, the chest
                // still reads 1/2.
                world.Restart();
                ServeChests();
                Assert.Equal("1/2", LevelChest.ProgressString());
                world.InHouse();
                Assert.Contains("Progress \"2/2\"", Win(world));

                var wallet = Manager.Get<CurrencyManager>();
                int coins = wallet.currency.Value, gloves = Manager.Get<BoosterManager>().GetBoosterCount("GloveBooster");
                // Claiming through the popup pays the served content, 100 coins and one glove. It
                // then resets progress against the list's next goal, 3.
                string shown = world.Run("click LevelChest", "frames 60", "click MainButton", "frames 30");
                Assert.Contains("push ChestPopup", shown);
                Assert.Equal(coins + 100, wallet.currency.Value);
                Assert.Equal(gloves + 1, Manager.Get<BoosterManager>().GetBoosterCount("GloveBooster"));
                Assert.Equal("0/3", LevelChest.ProgressString());
                // The raised goal persists as well: a new launch serving the same settings reads
                // 0/3, not 0/2.
                world.Restart();
                ServeChests();
                Assert.Equal("0/3", LevelChest.ProgressString());
            }
        }

        // The server's level chest needs 3 wins, then 5.
        [Fact]
        public void AfterAModelRefreshTheClaimedLevelChestCountsEachWinOnce()
        {
            using (var world = new World().Started().InHouse())
            {
                // Brings the server's first goal of 3 to ready without playing.
                for (int i = 0; i < 3; i++) LevelChest.IncreaseProgress(); // as three wins do
                var model = Manager.Get<ModelManager>();
                // A timeToRefresh greater than its old value shows that the new model has arrived
                // before the claim.
                double due = model.timeToRefresh;
                model.StopCoroutinesAndDownload(); // as the daily check does
                world.Wait(() => model.timeToRefresh > due);
                // After the claim the goal becomes 5. The one win that follows must read 1/5, so
                // the refreshed model must not count it twice.
                world.Run("click LevelChest", "frames 60", "click MainButton", "frames 600");
                Assert.Contains("Progress \"1/5\"", Win(world));
            }
        }

        [Fact]
        public void BoosterChestIsOpenForItsWindowAndCoolsDownAfterAClaimAcrossALaunch()
        {
            using (var world = new World().Started())
            {
                ServeChests();
                var chests = Manager.Get<ChestManager>();
                // Started by hand. The window is timeActive, 3600 seconds, so the timer string
                // parses to between 59 and 60 minutes.
                chests.boosterChest.TryToStart(); // as a launch at its level does
                Assert.Contains(chests.boosterChest, chests.GetActiveChests());
                Assert.InRange(System.TimeSpan.Parse(chests.boosterChest.GetTimer()).TotalMinutes, 59, 60);
                // Two steps meet stepsNeeded 2.
                chests.boosterChest.IncreaseProgress(); // as two uses of its booster do
                chests.boosterChest.IncreaseProgress();
                Assert.True(chests.boosterChest.IsReadyToClaim());

                int diamonds = Manager.Get<CurrencyManager>().hardCurrency.Value;
                // The claim pays the served HC 1 as one diamond, starts the 600-second cooldown
                // and drops the chest from the active list.
                chests.boosterChest.Claim();
                Assert.Equal(diamonds + 1, Manager.Get<CurrencyManager>().hardCurrency.Value);
                Assert.True(chests.boosterChest.OnCooldown());
                Assert.DoesNotContain(chests.boosterChest, chests.GetActiveChests());
                // Both the cooldown and the zeroed progress survive a launch.
                world.Restart();
                ServeChests();
                Assert.True(Manager.Get<ChestManager>().boosterChest.OnCooldown());
                Assert.Equal(0, Manager.Get<ChestManager>().boosterChest.GetCurrentProgress());
            }
        }

        [Fact]
        public void TutorialStepsAdvanceInOrderAreSavedAndCanBeSkippedAndRestored()
        {
            using (var world = new World().Started())
            {
                var tutorial = Manager.Get<TutorialManager>();
                // A new install starts at EnterLevel, and skipping finishes the tutorial.
                Assert.Equal(TutorialEnum.EnterLevel, tutorial.GetStep());
                world.Run("click SkipTutorial");
                Assert.True(tutorial.IsFinished());
                var wallet = Manager.Get<CurrencyManager>();
                int coins = wallet.currency.Value;
                // Restoring goes back to AnimateEnter and pays the coin cost of item "a","a" from
                // the items model.
                world.Run("click RestoreTutorial");
                Assert.Equal(TutorialEnum.AnimateEnter, tutorial.GetStep());
                Assert.Equal(coins + Manager.Get<ModelManager>().items.GetCostOfItem("a", "a"), wallet.currency.Value);

                // After a launch the saved step reads EnterLevel, not AnimateEnter. Entering the
                // house moves it to Minigame, and a won minigame finishes it for good, across
                // another launch.
                world.Restart();
                tutorial = Manager.Get<TutorialManager>();
                Assert.Equal(TutorialEnum.EnterLevel, tutorial.GetStep());
                world.InHouse();
                Assert.Equal(TutorialEnum.Minigame, tutorial.GetStep());
                Win(world);
                Assert.True(tutorial.IsFinished());
                world.Restart();
                Assert.True(Manager.Get<TutorialManager>().IsFinished());
            }
        }

        [Fact]
        public void RateUsIsAskedAfterTheFifthWinThenEveryFifthAcrossLaunchesUpToTheModelsMaximum()
        {
            using (var world = new World().Started())
            {
                // Fifteen wins give prompts at wins 5 and 10 only. The restart before win 6 shows
                // that the win count survives a launch. From win 11 the model allows two prompts,
                // so win 15, which would be a third, is refused.
                for (int win = 1; win <= 15; win++)
                {
                    if (win == 6)
                    {
                        world.Restart();
                    }
                    if (win == 11)
                    {
                        Manager.Get<ModelManager>().rateUs.settings = new ModelSettings(new Dictionary<string, string> { { "rate.us.max.shown", "2" } });
                    }
                    // Fetched on each pass, because win 6 onward runs on a new launch.
                    var rateUs = Manager.Get<RateUsManager>();
                    rateUs.GameWon(); // as the minigame's end does, then asks
                    Assert.Equal(win == 5 || win == 10, rateUs.ShouldShowRateUs());
                }
            }
        }

        [Fact]
        public void HouseCategoriesAreBoughtWithCoinsAndFinishingAHouseUnlocksTheNextAcrossALaunch()
        {
            using (var world = new World().Started())
            {
                // The next house, Hillside Villa, is shown with its enter and next buttons
                // disabled; going back shows Seaside Cottage.
                string shown = world.Shown("click NextLevel", "frames 120", "screen");
                Assert.Contains("\"Hillside Villa\"", shown);
                Assert.Contains("EnterLevel [button, disabled]", shown);
                Assert.Contains("NextLevel [button, disabled]", shown);
                shown = world.Shown("click PreviousLevel", "frames 120", "screen");
                Assert.Contains("\"Seaside Cottage\"", shown);

                var wallet = Manager.Get<CurrencyManager>();
                // As the server's data recovered after the houses were loaded does.
                Manager.Get<LevelManager>().LoadPlayerLevels(Manager.Get<LevelManager>().GetPlayerLevels());
                var house = Manager.Get<LevelManager>().GetLevel(0).data;
                int coins = wallet.currency.Value;
                // Worked: the first Sofa purchase at 50 succeeds. A second one for the bought
                // category fails, as does one with an empty name and price 0, so coins drop by 50
                // only once.
                Assert.True(house.BuyCategory("Sofa", 50));
                house.PlaceObject("Sofa", 1); // as the item panel's confirm does
                Assert.False(house.BuyCategory("Sofa", 50));
                Assert.False(house.BuyCategory("", 0));
                Assert.Equal(coins - 50, wallet.currency.Value);
                // Finishing the first house and unlocking the next is what enables Hillside
                // Villa's EnterLevel after the launch.
                house.FinishLevel(); // as placing the last category does
                Manager.Get<LevelManager>().UnlockNextLevel();

                world.Restart();
                house = Manager.Get<LevelManager>().GetLevel(0).data;
                // Both the Sofa purchase and its placed object, 1, are saved.
                Assert.True(house.WasCategoryBought("Sofa"));
                Assert.Equal(1, house.GetPlacedObject("Sofa"));
                shown = world.Shown("click NextLevel", "frames 120", "screen");
                Assert.Contains("\"Hillside Villa\"", shown);
                Assert.Contains("EnterLevel [button]", shown);
            }
        }

        [Fact]
        public void SkillRisesWithAWinFallsWithLossesAndPicksTheDifficultyBand()
        {
            using (var world = new World().Started())
            {
                // Served without a default difficulty: the scene's own stays.
                var model = Manager.Get<ModelManager>().skill;
                // Two bands, easy and hard: a skill of 0 falls in easy and 0.45 in hard, as the
                // asserts below show. A win is worth 0.2, a loss −0.5, each move 0.01 and each
                // bought move −0.1; the glove booster's value is 0.2.
                model.settings = new ModelSettings(new Dictionary<string, string>
                {
                    { "skill.enabled", "true" }, { "skill.intervals.normal", "2" },
                    { "skill.difficulty.normal.0", "easy;-1;0;0;0;0.1" }, { "skill.difficulty.normal.1", "hard;0.0001;1;0;0;0" },
                    { "skill.value.normal.won.game", "0.2" }, { "skill.value.normal.lost.game", "-0.5" },
                    { "skill.value.normal.moves", "0.01" }, { "skill.value.normal.bought.moves", "-0.1" },
                    { "skill.value.normal.streak", "0" }, { "skill.value.normal.GloveBooster", "0.2" }
                });
                // Taken on a device whose culture writes decimals with a comma.
                var culture = CultureInfo.CurrentCulture;
                try
                {
                    // de-DE writes decimals with a comma. The sums below come out right only if
                    // these point-written values are read the same under any culture.
                    CultureInfo.CurrentCulture = new CultureInfo("de-DE");
                    model.OnModelDownloaded();
                }
                finally
                {
                    // Restored in finally, so a failing apply still leaves the later code on the
                    // original culture.
                    CultureInfo.CurrentCulture = culture;
                }
                var skill = Manager.Get<PlayerSkillManager>();
                Assert.Equal("easy", skill.GetDifficultySetting().name);

                // A win with all 25 moves left.
                world.Run("click SkipTutorial", "click EnterLevel", "frames 300");
                Win(world);
                // Worked: 0 + 0.2 for the win + 25 × 0.01 for the moves left = 0.45, which moves
                // the band from easy to hard.
                Assert.Equal(0.45f, skill.GetSkillValue(), 4);
                Assert.Equal("hard", skill.GetDifficultySetting().name);

                // Losses, as the minigame reports them: the first after buying a move.
                var none = new Dictionary<string, int>();
                skill.RecalculateSkillValue(skill.HasPlayerEverBoughtAnything(), false, 1, 3, none);
                // Worked: 0.45 − 0.5 for the loss − 0.1 for one bought move = −0.15, back in easy.
                Assert.Equal(-0.15f, skill.GetSkillValue(), 4);
                Assert.Equal("easy", skill.GetDifficultySetting().name);
                // A booster used in a lost game counts against the skill too.
                skill.RecalculateSkillValue(PlayerType.Normal, false, 0, 0, new Dictionary<string, int> { { "GloveBooster", 1 } });
                // Worked: −0.15 − 0.5 − 0.2 = −0.85.
                Assert.Equal(-0.85f, skill.GetSkillValue(), 4);
                for (int i = 0; i < 4; i++)
                {
                    skill.RecalculateSkillValue(PlayerType.Normal, false, 0, 0, none);
                }
                // Four more losses of −0.5 would pass −1; instead the value stops at −0.9999.
                Assert.Equal(-0.9999f, skill.GetSkillValue(), 4);
            }
        }
    }
}

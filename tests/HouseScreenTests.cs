/*
 * Tests the house screen and the minigame popup through text commands. Shown runs commands and
 * returns the text of the displayed screen, which the assertions search for labels such as Count
 * "5" or the state list. Several tests check that a change is still there after Restart relaunches
 * the game. Passive-booster stock is zeroed by adding the negative of the current count.
 */
using System.IO;
using System.Linq;
using System.Reflection;
using Common.Managers;
using Xunit;

namespace Tests
{
    public class HouseScreenTests
    {
        [Fact]
        public void TheHouseShowsEnergyItsNextPointAndTheInfiniteWindowAndBoughtEnergyIsKeptAcrossALaunch()
        {
            using (var world = new World().Started().InHouse())
            {
                var energy = Manager.Get<EnergyManager>();
                // Full: the count alone; then the count and the time to the next point.
                string shown = world.Shown("screen");
                // At full energy only the count appears, with no timer for the next point.
                Assert.Contains("Count \"5\"", shown);
                Assert.DoesNotContain("Time \"", shown);
                energy.DecreaseEnergy();
                shown = world.Shown("frames 2", "screen");
                Assert.Contains("Count \"4\"", shown);
                // The pattern accepts anything from 00:19:00 up to 00:20:00, so a few frames or
                // seconds elapsing after the decrease still match.
                Assert.Matches("Time \"00:(19:[0-5][0-9]|20:00)\"", shown);

                Manager.Get<CurrencyManager>().AddHardCurrency(300);
                // The 300 hard currency pays for the refill, and the restart checks that the
                // refilled energy was saved.
                world.Run("click Energy", "frames 3", "click Refill", "frames 40");
                world.Restart();
                Assert.Equal(5, Manager.Get<EnergyManager>().currentEnergy.Value);

                world.InHouse();
                Manager.Get<EnergyManager>().SetInfiniteEnergy();
                shown = world.Shown("frames 2", "screen");
                // Infinite energy shows an hours timer between 05:59:00 and 06:00:00 in place of
                // the count.
                Assert.Matches("Time \"(05:59:[0-5][0-9]|06:00:00)\"", shown);
                Assert.DoesNotContain("Count \"5\"", shown);
            }
        }

        [Fact]
        public void PlayOnAHardLevelShowsItsHeaderTakesThePickedPassiveBoosterAndStartsBehindAHint()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                world.InHouse();
                var boosters = Manager.Get<BoosterManager>();
                int pearls = boosters.GetBoosterCount("PearlBooster");
                // Up raises the level before the popup opens, and the popup header reads HARD
                // LEVEL, spacing included.
                Assert.Contains("\"HARD   LEVEL\"", world.Shown("click Up", "click Minigame", "frames 30", "screen"));
                string shown = world.Shown("click PassiveBoosterCounter(Clone)", "click PlayButton", "frames 60", "screen");
                // One click on the passive counter picks the pearl; 60 frames after Play, a
                // HintLoading state sits above Gameplay.
                Assert.Contains("states: Gameplay, HintLoading", shown);
                // The pearl is taken from stock when Play is pressed, not when it is picked.
                Assert.Equal(pearls - 1, boosters.GetBoosterCount("PearlBooster"));
                shown = world.Shown("frames 200", "screen");
                // After 200 frames, Minigame is pushed on top of the hint state.
                Assert.Contains("push Minigame (stack: Gameplay, HintLoading, Minigame)", shown);
                Assert.Contains("Count \"30\"", shown);

                world.Restart();
                Assert.Equal(pearls - 1, Manager.Get<BoosterManager>().GetBoosterCount("PearlBooster"));
            }
        }

        [Fact]
        public void APassiveBoosterWithNoneInStockOpensItsShopWithTheServersOffersWhichSellBeforeAnyLevel()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                world.InHouse();
                var boosters = Manager.Get<BoosterManager>();
                boosters.AddBooster("PearlBooster", -boosters.GetBoosterCount("PearlBooster"));
                string shown = world.Shown("click Up", "click Minigame", "frames 30", "click PassiveBoosterCounter(Clone)", "frames 5", "screen");
                Assert.Contains("\"BUY BOOSTERS\"", shown);
                // Only the start of the offer's label is matched, because the rest holds a sprite
                // tag.
                Assert.Contains("Label \"x3  20 <sprite", shown);
                Assert.Equal(0, boosters.GetBoosterCount("PearlBooster"));
                // Bought before any level this launch.
                Manager.Get<CurrencyManager>().AddHardCurrency(20);
                // Exactly the 20 hard currency just added buys the three-pack.
                world.Run("click Offer(Clone)", "frames 5");
                Assert.Equal(3, boosters.GetBoosterCount("PearlBooster"));
            }
        }

        [Fact]
        public void CancelAfterARefusedPassiveBoosterPurchaseAndTheShopPopsOnlyThePopup()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                world.InHouse();
                var boosters = Manager.Get<BoosterManager>();
                boosters.AddBooster("PearlBooster", -boosters.GetBoosterCount("PearlBooster"));
                // Each state pushed over the popup and popped (NO DIAMONDS, then the shop) deactivates it.
                world.Run("click Up", "click Minigame", "frames 30", "click PassiveBoosterCounter(Clone)", "frames 5", "click Offer(Clone)", "frames 5",
                    "click MainButton", "frames 30", "click Close 2", "frames 40", "click Close", "frames 5");
                // After Cancel, only Gameplay remains; the newline pins the end of the state list.
                Assert.Contains("states: Gameplay\n", world.Shown("click CancelButton", "frames 60", "screen"));
            }
        }

        [Fact]
        public void TheLevelChooserStepsTheMinigameLevelAndTakesATypedOne()
        {
            using (var world = new World().Started().InHouse())
            {
                var minigames = Manager.Get<MinigameManager>();
                // Up moves the level from 1 to 2, and Down brings it back to 1.
                Assert.Contains("Level \"2\"", world.Shown("click Up", "screen"));
                Assert.Equal(2, minigames.currentData.currentLevel);
                Assert.Contains("Level \"1\"", world.Shown("click Down", "screen"));

                world.Run("type Input 2");
                Assert.Equal(2, minigames.currentData.currentLevel);
                // A non-numeric entry is not taken: the level stays 2 and the field shows "2"
                // again.
                Assert.Contains("Input [input \"2\"]", world.Shown("type Input two", "screen"));
                Assert.Equal(2, minigames.currentData.currentLevel);
            }
        }

        [Fact]
        public void WithoutTheServersDefaultDifficultyTheScenesOwnPlays()
        {
            using (var world = new World())
            {
                // From the next launch the server's model lacks "skill.difficulty.default".
                var folder = typeof(GameServer).GetField("dataFolder", BindingFlags.NonPublic | BindingFlags.Static);
                string served = Path.Combine(Path.GetDirectoryName(world.dataPath), "server");
                Directory.CreateDirectory(served);
                File.WriteAllLines(Path.Combine(served, "model.json"), File.ReadLines(Path.Combine((string) folder.GetValue(null), "model.json")).Where(l => !l.Contains("skill.difficulty.default")));
                folder.SetValue(null, served);
                // The relaunch is what makes the game read the trimmed model.
                world.Restart(true);
                world.Started().Run("click SkipTutorial");
                world.InHouse();
                Assert.Contains("Count \"25\"", world.Shown("click Minigame", "frames 30", "click PlayButton", "frames 200", "screen"));
            }
        }
    }
}

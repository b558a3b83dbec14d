/*
 * Drives the game end to end through a World, scripting clicks and frame counts and reading the
 * printed screen, to check that settings survive a launch, that store purchases need approval,
 * that energy is bought with diamonds, that a full chest can be claimed, and the rate-us flow.
 * Each test starts past the policy popup inside the first house's Gameplay state and disposes its
 * World at the end. Assertions read both the managers, through Manager.Get, and the state
 * machine's current state, so one step can be checked in the model and on the screen.
 */
using Common.Managers;
using States;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class ShopTests
    {
        /// <summary>
        /// A property rather than a cached field, so every assertion asks Manager.Get for the state
        /// machine at that moment, including after world.Restart.
        /// </summary>
        static StateMachineManager Machine => Manager.Get<StateMachineManager>();

        [Fact]
        public void SoundMusicAndLanguageChosenInSettingsAreKeptAcrossALaunch()
        {
            using (var world = new World().Started().InHouse())
            {
                // One click each on Sound and Music mutes both; after the restart a further click
                // on Sound brings sfxVolume back to 1.
                world.Run("click Settings", "click Sound", "click Music");
                var audio = AudioAssistant.main;
                Assert.Equal(0f, audio.sfxVolume);
                Assert.Equal(0f, audio.musicVolume);

                world.Run("click Language");
                // The entry is picked by its index in what FindObjectsOfType returns, so the
                // header assertion on the next line is what confirms which language was chosen.
                Object.FindObjectsOfType<LanguageRepresentation>()[1].GetComponent<Button>().onClick.Invoke(); // Deutsch
                // Closing the language list returns to the settings screen, whose header is now
                // drawn in the chosen language.
                Assert.Contains("Header \"EINSTELLUNGEN\"", world.Shown("click Close", "screen"));
                world.Run("click Support");
                Assert.IsType<FeedbackState>(Machine.currentState);
                // Sending feedback returns to Settings, not to Gameplay, so Close is still needed
                // afterwards.
                world.Run("click Send");
                Assert.IsType<SettingsState>(Machine.currentState);
                // The extra frames let the close complete before the state is checked.
                world.Run("click Close", "frames 40");
                Assert.IsType<Gameplay>(Machine.currentState);

                // Restart keeps the data folder, so only what the game saved can carry over into
                // the new launch.
                world.Restart();
                world.Started().InHouse().Run("click Settings");
                Assert.Equal(0f, AudioAssistant.main.sfxVolume);
                Assert.Equal(0f, AudioAssistant.main.musicVolume);
                // The connector holds the settings screen's widgets; its sprites and header show
                // the saved choices reached the UI, not only AudioAssistant.
                var connector = ((SettingsState) Machine.currentState).connector;
                Assert.Equal("SoundOff", connector.sound.GetComponent<Image>().sprite.name);
                Assert.Equal("SoundOff", connector.music.GetComponent<Image>().sprite.name);
                Assert.Equal("EINSTELLUNGEN", connector.header.text);
                world.Run("click Sound");
                Assert.Equal("SoundOn", connector.sound.GetComponent<Image>().sprite.name);
                Assert.Equal(1f, AudioAssistant.main.sfxVolume);
            }
        }

        [Fact]
        public void AShopPurchaseIsRefusedWhileUnpaidAndGrantedWhenTheStorePays()
        {
            using (var world = new World().Started().InHouse())
            {
                var diamonds = Manager.Get<CurrencyManager>().hardCurrency;
                var boosters = Manager.Get<BoosterManager>();
                // Baselines are read first, so the test does not depend on how many diamonds or
                // Cross boosters a new install starts with.
                int start = diamonds.Value, crosses = boosters.GetBoosterCount("CrossBooster");
                Assert.Contains("Label \"BUY 0.99 USD\"", world.Shown("click Shop", "frames 3", "screen"));
                Assert.IsType<SmallShop>(Machine.currentState);

                // Without approval neither the single offer nor the bundle adds diamonds.
                world.Run("click Buy", "frames 3", "click BuyBundle", "frames 3"); // unpaid
                Assert.Equal(start, diamonds.Value);
                // Nine hundred frames give a refused purchase time to surface an error screen;
                // none may appear.
                Assert.DoesNotContain("CONNECTION ERROR", world.Shown("frames 900", "screen"));

                // The flag is set before each of the two purchases, so the bundle does not rely on
                // it still being set after the first.
                StandInStore.approveNextPurchase = true;
                world.Run("click Buy", "frames 3");
                // One Buy adds 15 diamonds; the bundle then adds 20 more, so start + 15 + 20 gives
                // start + 35.
                Assert.Equal(start + 15, diamonds.Value);
                StandInStore.approveNextPurchase = true;
                world.Run("click BuyBundle", "frames 3"); // bundle.01: 20 diamonds and one of each booster
                Assert.Equal(start + 35, diamonds.Value);
                Assert.Equal(crosses + 1, boosters.GetBoosterCount("CrossBooster"));
                Assert.DoesNotContain("CONNECTION ERROR", world.Shown("frames 900", "screen"));
            }
        }

        [Fact]
        public void EnergyIsBoughtWithDiamondsAndRefusedWhenShort()
        {
            using (var world = new World().Started().InHouse())
            {
                var energy = Manager.Get<EnergyManager>();
                var diamonds = Manager.Get<CurrencyManager>().hardCurrency;
                int start = diamonds.Value;
                // Five decreases empty the energy, as the zero read below confirms.
                for (int i = 0; i < 5; i++)
                {
                    energy.DecreaseEnergy(); // as five minigame starts do
                }
                // One Shown call covers two screens: the minigame's out-of-energy prompt, then
                // what its main button shows when the player lacks diamonds.
                string shown = world.Shown("click Minigame", "frames 3", "screen", "click MainButton", "frames 10", "screen");
                Assert.Contains("OUT OF ENERGY", shown);
                Assert.Contains("NO DIAMONDS", shown);
                Assert.Equal(0, energy.currentEnergy.Value);
                Assert.Equal(start, diamonds.Value);
                // With no diamonds, the main button leads to the Shop.
                world.Run("click MainButton", "frames 3");
                Assert.IsType<Shop>(Machine.currentState);
                world.Run("click Close", "frames 40");

                // Adding 300 and then buying one energy leaves start + 200, so that energy costs
                // 100 diamonds.
                Manager.Get<CurrencyManager>().AddHardCurrency(300);
                world.Run("click Minigame", "frames 3", "click MainButton", "frames 10");
                Assert.Equal(1, energy.currentEnergy.Value);
                Assert.Equal(start + 200, diamonds.Value);

                // Refilling from 1 to 5 takes the balance from start + 200 back to exactly start,
                // a cost of 200.
                world.Run("click Energy", "frames 3", "click Refill", "frames 40");
                Assert.Equal(5, energy.currentEnergy.Value);
                Assert.Equal(start, diamonds.Value);
                Assert.IsType<Gameplay>(Machine.currentState);
                // With no diamonds left the infinite offer is refused: energy stays finite and a
                // GenericPopup opens instead.
                world.Run("click Energy", "frames 3", "click Infinite", "frames 3");
                Assert.False(energy.IsEnergyInfinite());
                Assert.IsType<GenericPopup>(Machine.currentState);
            }
        }

        [Fact]
        public void AFullChestIsClaimedFromItsPopup()
        {
            using (var world = new World().Started().InHouse())
            {
                var chest = Manager.Get<ChestManager>().levelChest;
                var coins = Manager.Get<CurrencyManager>().currency;
                int start = coins.Value;
                // Before any progress, the chest popup offers only CONTINUE, not a claim.
                Assert.Contains("Label \"CONTINUE\"", world.Shown("click LevelChest", "frames 3", "screen"));
                world.Run("click Close", "frames 40");
                Assert.IsType<Gameplay>(Machine.currentState);
                for (int i = 0; i < 3; i++)
                {
                    chest.IncreaseProgress(); // as three minigame wins do
                }
                // One frame is enough for the panel to show the filled chest.
                Assert.Contains("Progress \"3/3\"", world.Shown("frames 1", "screen"));

                // Claiming pays 200 coins, resets progress to 0 and raises the next goal to 5
                // steps.
                world.Run("click LevelChest", "frames 3", "click MainButton", "frames 3");
                Assert.Equal(start + 200, coins.Value);
                Assert.Equal(0, chest.GetCurrentProgress());
                Assert.Equal(5, chest.GetStepsNeeded());
                world.Run("frames 400");
                Assert.IsType<Gameplay>(Machine.currentState);
                string panel = world.Shown("screen");
                Assert.Contains("Progress \"0/5\"", panel);
                // Once the popup has closed, the panel shows the new goal and no longer offers
                // CLAIM.
                Assert.DoesNotContain("CLAIM", panel);
            }
        }

        [Fact]
        public void RateUsAfterTheFifthWinSendsThePlayerToTheStoreAndEndsTheMinigame()
        {
            using (var world = new World().Started().InHouse())
            {
                // These wins are recorded straight on the manager, so the minigame won below
                // counts as the fifth.
                for (int i = 0; i < 4; i++)
                {
                    Manager.Get<RateUsManager>().GameWon(); // four earlier wins
                }
                world.Run("click Minigame", "frames 30", "click PlayButton", "frames 200", "click WinCheat", "frames 120", "click MainButton", "frames 10");
                Assert.IsType<RateUsState>(Machine.currentState);
                // After a happy star is clicked, the row holds only sad and empty stars, as the
                // three checks below require.
                world.Run("click HappyStar(Clone)");
                string stars = world.Shown("screen");
                Assert.Contains("SadStar(Clone)", stars);
                Assert.Contains("EmptyStar(Clone)", stars);
                Assert.DoesNotContain("HappyStar(Clone)", stars);

                world.Run("click Send", "frames 200");
                // Sending stores rate.us.rated as 1 in PlayerPrefs, and the game leaves the
                // minigame for Gameplay.
                Assert.Equal(1, PlayerPrefs.GetInt("rate.us.rated"));
                Assert.IsType<Gameplay>(Machine.currentState);
            }
        }
    }
}

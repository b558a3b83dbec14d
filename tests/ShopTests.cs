using System.Reflection;
using System.Threading;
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
        static StateMachineManager Machine => Manager.Get<StateMachineManager>();

        // The model comes from the game's server in real time (the player reads the policy meanwhile).
        static World Launched(World world)
        {
            for (int i = 0; i < 500 && !Manager.Get<ModelManager>().modelDownloaded; i++)
            {
                Thread.Sleep(10);
                world.Run("frames 1");
            }
            return world;
        }

        // Started, then into the first house (the Gameplay state).
        static World InGameplay(World world)
        {
            world.Run("click EnterLevel");
            for (int i = 0; i < 100 && !(Machine.currentState is Gameplay); i++)
            {
                world.Run("frames 10");
            }
            world.Run("frames 60");
            return world;
        }

        // What the commands print.
        static string Shown(World world, params string[] commands)
        {
            int from = world.output.ToString().Length;
            return world.Run(commands).Substring(from);
        }

        [Fact]
        public void SoundMusicAndLanguageChosenInSettingsAreKeptAcrossALaunch()
        {
            using (var world = InGameplay(Launched(new World()).Started()))
            {
                world.Run("click Settings", "click Sound", "click Music");
                var audio = AudioAssistant.main;
                Assert.Equal(0f, audio.sfxVolume);
                Assert.Equal(0f, audio.musicVolume);

                world.Run("click Language");
                Object.FindObjectsOfType<LanguageRepresentation>()[1].GetComponent<Button>().onClick.Invoke(); // Deutsch
                Assert.Contains("Header \"EINSTELLUNGEN\"", Shown(world, "click Close", "screen"));
                world.Run("click Support");
                Assert.IsType<FeedbackState>(Machine.currentState);
                world.Run("click Send");
                Assert.IsType<SettingsState>(Machine.currentState);
                world.Run("click Close", "frames 40");
                Assert.IsType<Gameplay>(Machine.currentState);

                world.Restart();
                InGameplay(Launched(world).Started()).Run("click Settings");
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
            // The store's products are registered once a process (a static flag); this is a new launch.
            typeof(UtilScript).GetField("iapInited", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
            using (var world = InGameplay(Launched(new World()).Started()))
            {
                var diamonds = Manager.Get<CurrencyManager>().hardCurrency;
                var boosters = Manager.Get<BoosterManager>();
                int start = diamonds.Value, crosses = boosters.GetBoosterCount("CrossBooster");
                world.Run("click Shop", "frames 3");
                Assert.IsType<SmallShop>(Machine.currentState);

                world.Run("click Buy", "frames 3"); // 15 diamonds, unpaid
                Assert.Equal(start, diamonds.Value);
                Assert.Contains("CONNECTION ERROR", Shown(world, "frames 900", "screen"));
                world.Run("click MainButton", "frames 10");

                StandInStore.approveNextPurchase = true;
                world.Run("click Buy", "frames 3");
                Assert.Equal(start + 15, diamonds.Value);
                StandInStore.approveNextPurchase = true;
                world.Run("click BuyBundle", "frames 3"); // bundle.01: 20 diamonds and one of each booster
                Assert.Equal(start + 35, diamonds.Value);
                Assert.Equal(crosses + 1, boosters.GetBoosterCount("CrossBooster"));
                Assert.DoesNotContain("CONNECTION ERROR", Shown(world, "frames 900", "screen"));
            }
        }

        [Fact]
        public void EnergyIsBoughtWithDiamondsAndRefusedWhenShort()
        {
            using (var world = InGameplay(Launched(new World()).Started()))
            {
                var energy = Manager.Get<EnergyManager>();
                var diamonds = Manager.Get<CurrencyManager>().hardCurrency;
                int start = diamonds.Value;
                for (int i = 0; i < 5; i++)
                {
                    energy.DecreaseEnergy(); // as five minigame starts do
                }
                string shown = Shown(world, "click Minigame", "frames 3", "screen", "click MainButton", "frames 10", "screen");
                Assert.Contains("OUT OF ENERGY", shown);
                Assert.Contains("NO DIAMONDS", shown);
                Assert.Equal(0, energy.currentEnergy.Value);
                Assert.Equal(start, diamonds.Value);
                world.Run("click MainButton", "frames 3");
                Assert.IsType<Shop>(Machine.currentState);
                world.Run("click Close", "frames 40");

                Manager.Get<CurrencyManager>().AddHardCurrency(300);
                world.Run("click Minigame", "frames 3", "click MainButton", "frames 10");
                Assert.Equal(1, energy.currentEnergy.Value);
                Assert.Equal(start + 200, diamonds.Value);

                world.Run("click Energy", "frames 3", "click Refill", "frames 40");
                Assert.Equal(5, energy.currentEnergy.Value);
                Assert.Equal(start, diamonds.Value);
                Assert.IsType<Gameplay>(Machine.currentState);
                world.Run("click Energy", "frames 3", "click Infinite", "frames 3");
                Assert.False(energy.IsEnergyInfinite());
                Assert.IsType<GenericPopup>(Machine.currentState);
            }
        }

        [Fact]
        public void AFullChestIsClaimedFromItsPopup()
        {
            using (var world = InGameplay(Launched(new World()).Started()))
            {
                var chest = Manager.Get<ChestManager>().levelChest;
                var coins = Manager.Get<CurrencyManager>().currency;
                int start = coins.Value;
                Assert.Contains("Label \"CONTINUE\"", Shown(world, "click LevelChest", "frames 3", "screen"));
                world.Run("click Close", "frames 40");
                Assert.IsType<Gameplay>(Machine.currentState);
                for (int i = 0; i < 3; i++)
                {
                    chest.IncreaseProgress(); // as three minigame wins do
                }

                world.Run("click LevelChest", "frames 3", "click MainButton", "frames 3");
                Assert.Equal(start + 200, coins.Value);
                Assert.Equal(0, chest.GetCurrentProgress());
                Assert.Equal(5, chest.GetStepsNeeded());
                world.Run("frames 400");
                Assert.IsType<Gameplay>(Machine.currentState);
            }
        }

        [Fact]
        public void RateUsAfterTheFifthWinSendsThePlayerToTheStoreAndEndsTheMinigame()
        {
            using (var world = InGameplay(Launched(new World()).Started()))
            {
                for (int i = 0; i < 4; i++)
                {
                    Manager.Get<RateUsManager>().GameWon(); // four earlier wins
                }
                world.Run("click Minigame", "frames 30", "click PlayButton", "frames 120", "click WinCheat", "frames 120", "click MainButton", "frames 10");
                Assert.IsType<RateUsState>(Machine.currentState);
                world.Run("click HappyStar(Clone)");
                string stars = Shown(world, "screen");
                Assert.Contains("SadStar(Clone)", stars);
                Assert.Contains("EmptyStar(Clone)", stars);
                Assert.DoesNotContain("HappyStar(Clone)", stars);

                world.Run("click Send", "frames 200");
                Assert.Equal(1, PlayerPrefs.GetInt("rate.us.rated"));
                Assert.IsType<Gameplay>(Machine.currentState);
            }
        }
    }
}

/*
 * Tests furniture buying in the first house: a slot is touched at its screen fraction, a variant
 * is chosen in the panel, and Ok or Cancel is clicked. ShownIn reads what a slot displays from the
 * names of its active mesh renderers, so an empty slot gives "" and several variants join with
 * commas. Placed items and the coin balance are checked again after Restart.
 */
using System.Linq;
using Common.Managers;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

namespace Tests
{
    public class HouseTests
    {
        // Where the first house's slots are seen from its camera, in screen fractions.
        const string Sofa = "touch 0.5 0.4", Table = "touch 0.8 0.4", Lamp = "touch 0.2 0.4";

        static LevelRepresentation House => Manager.Get<LevelManager>().levelThings.GetActiveLevel();

        // The variant that the slot shows, by its prefab's name, or "" when it shows nothing.
        static string ShownIn(string slot)
        {
            // First throws when no furniture has that name. GetComponentsInChildren skips inactive
            // objects here, so hidden variants are left out.
            var shown = House.furnitureList.First(f => f.name == slot).GetComponentsInChildren<MeshRenderer>();
            // Stripping "(Clone)" turns an instance name such as SofaBlue(Clone) back into the
            // prefab name, SofaBlue.
            return string.Join(",", shown.Select(r => r.name.Replace("(Clone)", "")));
        }

        [Fact]
        public void TouchingASlotOffersItsVariantsAndOkBuysAndPlacesTheChosenOneKeptAcrossALaunch()
        {
            using (var world = new World().Started().InHouse())
            {
                var wallet = Manager.Get<CurrencyManager>();
                int coins = wallet.currency.Value, cost = Manager.Get<ModelManager>().items.GetCostOfItem("Cottage", "Sofa");
                // The items' own described price, apart from the starting coins.
                Assert.Equal(200, cost);
                Assert.Equal("SofaOld", ShownIn("Sofa"));
                string shown = world.Shown(Sofa, "frames 30", "screen");
                Assert.Contains("Name \"Sofa\"", shown);
                // The cost is followed by a space, so a longer number starting with the same
                // digits does not match.
                Assert.Contains("Cost \"" + cost + " ", shown);
                Assert.Contains("Item3 [button]", shown);
                // Item2 previews a variant and Ok buys it, so the preview becomes the placed item.
                world.Run("click Item2", "frames 5", "click Ok", "frames 30");
                Assert.Equal("SofaBlue", ShownIn("Sofa"));
                Assert.Equal(coins - cost, wallet.currency.Value);

                world.Restart();
                world.InHouse();
                Assert.Equal("SofaBlue", ShownIn("Sofa"));
                Assert.Equal(coins - cost, Manager.Get<CurrencyManager>().currency.Value);
            }
        }

        [Fact]
        public void ShortOfCoinsTheBuyIsRefusedWithAnOverlayAndCancelPutsBackWhatTheSlotShowed()
        {
            using (var world = new World().Started().InHouse())
            {
                var wallet = Manager.Get<CurrencyManager>();
                // Clicking Item3 only previews SofaGreen; Cancel restores SofaOld without a
                // purchase.
                world.Run(Sofa, "frames 30", "click Item3", "frames 5");
                Assert.Equal("SofaGreen", ShownIn("Sofa"));
                world.Run("click Cancel", "frames 30");
                Assert.Equal("SofaOld", ShownIn("Sofa"));

                // Buying the balance minus 10 leaves exactly 10 coins; a balance of 500 would
                // spend 490.
                wallet.TryToBuyCurrency(wallet.currency.Value - 10, false);
                string shown = world.Shown(Table, "frames 30", "click Item2", "frames 5", "click Ok", "frames 5", "screen");
                Assert.Contains("Name \"Table\"", shown);
                Assert.Contains("Text \"Not enough coins!\"", shown);
                // The refused buy places nothing in the table slot and keeps the 10 coins.
                Assert.Equal("", ShownIn("Table"));
                Assert.Equal(10, wallet.currency.Value);
                // The overlay is gone again after 200 frames.
                Assert.DoesNotContain("Not enough coins!", world.Shown("frames 200", "screen"));

                // The panel is closed: the next touch opens another slot.
                Assert.Contains("Name \"Sofa\"", world.Shown(Sofa, "frames 30", "screen"));
            }
        }

        [Fact]
        public void BuyingEverySlotFinishesTheHouseAndTheHouseListGoesOnToTheUnlockedNext()
        {
            using (var world = new World().Started().InHouse())
            {
                // The 10000 added coins cover every slot in the house.
                Manager.Get<CurrencyManager>().AddCurrency(10000);
                var data = House.levelData.data;
                // The lamp needs the table first.
                world.Run(Lamp, "frames 30", Sofa, "frames 30", "click Ok", "frames 30");
                Assert.Equal("SofaRed", ShownIn("Sofa"));
                Assert.False(data.WasCategoryBought("Lamp"));
                world.Run(Table, "frames 30", "click Ok", "frames 30");
                Assert.False(data.isFinished);
                world.Run(Lamp, "frames 30", "click Item2", "frames 5", "click Ok", "frames 30");
                Assert.Equal("LampCold", ShownIn("Lamp"));
                // Choosing the cold lamp sets the level camera's lookup texture to ColdLut.
                Assert.Equal("ColdLut", Manager.Get<LevelManager>().levelThings.levelCamera.GetComponent<ColorCorrectionLut2D>().lut.name);
                Assert.True(data.isFinished);

                // ToLevelChange opens the house list, which shows the next house with an
                // EnterLevel button.
                string shown = world.Shown("click ToLevelChange", "frames 300", "screen");
                Assert.Contains("\"Hillside Villa\"", shown);
                Assert.Contains("EnterLevel [button]", shown);
            }
        }

        // A level camera without the colour correction: the lamp's look is skipped, its purchase is not.
        [Fact]
        public void WithoutTheCamerasColourCorrectionTheLampIsStillPlacedAndFinishesTheHouse()
        {
            using (var world = new World().Started().InHouse())
            {
                Manager.Get<CurrencyManager>().AddCurrency(10000);
                // DestroyImmediate removes the component at once, so the lamp purchase that
                // follows finds no colour correction.
                Object.DestroyImmediate(Manager.Get<LevelManager>().levelThings.levelCamera.GetComponent<ColorCorrectionLut2D>());
                world.Run(Sofa, "frames 30", "click Ok", "frames 30", Table, "frames 30", "click Ok", "frames 30", Lamp, "frames 30", "click Ok");
                // The test waits on the finished flag rather than a fixed frame count after the
                // final Ok.
                world.Wait(() => House.levelData.data.isFinished);
                // Without picking an item, the lamp's default variant, LampWarm, is placed.
                Assert.Equal("LampWarm", ShownIn("Lamp"));
            }
        }
    }
}

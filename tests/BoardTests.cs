/*
 * Drives the game through a World host that runs text commands (clicks by object name, taps at
 * board slot coordinates, frame steps) and then inspects the live board through ILiveContent and
 * Slot.allActive. AtLevel prepares every scenario the same way: skip the tutorial, enter the
 * house, force the minigame level, open the popup, run any passive-booster commands and press
 * Play. Group measures a connected same-colour group by flood fill, and PlayNear uses it to keep
 * tapping the group of three or more nearest some target slots until a test's condition holds.
 * Each world is disposed by its using block, so every test starts from a fresh launch.
 */
using System;
using System.Linq;
using Common.Managers;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The levels past the second: each booster at the level it unlocks, and the board contents that
    /// the level designs hold, through the host's clicks and taps.
    /// </summary>
    public class BoardTests
    {
        // Past the tutorial, on the board of the level, with the passive boosters clicked in its popup.
        static World AtLevel(int level, params string[] passive)
        {
            var world = new World().Started();
            world.Run("click SkipTutorial");
            world.InHouse();
            // The level is written into the minigame data before the Minigame popup opens, so the
            // popup and board are built for this level rather than the saved one.
            Manager.Get<MinigameManager>().currentData.currentLevel = level;
            world.Run("click Minigame", "frames 30");
            // The passive commands run after the popup has had 30 frames to appear and before
            // Play, so a picked passive booster applies to the level being started; with none
            // given the array is empty.
            world.Run(passive);
            // Two hundred frames let the board fill before the caller starts asserting on its
            // contents.
            world.Run("click PlayButton", "frames 200");
            return world;
        }

        static T[] All<T>() where T : ISlotContent
        {
            // Only content that sits in a slot and is not being destroyed counts, so a chip caught
            // mid-destruction does not inflate counts such as the eight pearls.
            return ILiveContent.GetAll<T>(c => c.slot && !c.destroying).ToArray();
        }

        // Clicks through the host's taps, each time the group of three or more nearest the given
        // slots, until done (or the moves run out).
        static void PlayNear(World world, Func<bool> done, params int2[] slots)
        {
            // The cap is 30 iterations, and waiting iterations count toward it too; the loop also
            // stops early once the condition holds or no moves are left.
            for (int i = 0; i < 30 && !done() && SessionInfo.current.movesLeft > 0; i++)
            {
                var rule = (MatchClickRule) SessionInfo.current.rule;
                // A tap is only sent on the player's turn (Wait mode); otherwise 10 frames pass
                // and the loop checks again.
                if (rule.GetMode() != PlayingMode.Wait)
                {
                    world.Run("frames 10");
                    continue;
                }
                // Of all groups of three or more, the slot closest by four-side distance to any
                // target is tapped. OrderBy is stable, so ties go to the earlier slot in
                // allActive, and First throws when no such group exists.
                var tap = Slot.allActive.Values.Where(s => Group(s) >= 3).OrderBy(s => slots.Min(t => s.position.FourSideDistanceTo(t))).First();
                world.Run($"tap {tap.position.x} {tap.position.y}", "frames 60");
            }
            // The last tap's effects get 60 frames to settle before the caller's assertions.
            world.Run("frames 60");
        }

        [Fact]
        public void CrossAtLevelThreeHitsItsRowAndColumnLayeringAFlowerAndMatchesLightTheBulbDown()
        {
            using (var world = AtLevel(3))
            {
                // Both flowers start at layer 3, compared in enumeration order.
                Assert.Equal(new[] { 3, 3 }, All<Flower>().Select(f => f.layer));
                var bulb = All<LightBulb>().Single();
                Assert.Equal(2, bulb.layer);
                // The stock is read before the booster is spent, so the test can check that it
                // drops by exactly one.
                int crosses = Manager.Get<BoosterManager>().GetBoosterCount("CrossBooster");
                // The chip at (4,3) shares row 3 with the tap at (1,3). Assert.False on it relies
                // on Unity's bool conversion, which turns false once the object is destroyed.
                var chip = Slot.allActive[new int2(4, 3)].chip;
                world.Run("click BoosterCounter(Clone) 1", "frames 20", "tap 1 3", "frames 300");
                Assert.False(chip);
                Assert.Equal(crosses - 1, Manager.Get<BoosterManager>().GetBoosterCount("CrossBooster"));
                // The flower at (1,0) lies in the tapped column 1 and loses a layer; the one at
                // (5,0) is outside row 3 and column 1 and keeps 3.
                Assert.Equal(2, Slot.allActive[new int2(1, 0)].block.GetComponent<Flower>().layer);
                Assert.Equal(3, Slot.allActive[new int2(5, 0)].block.GetComponent<Flower>().layer);

                // Play continues near (3,0) until the bulb is gone or below 2; the assertion then
                // accepts a destroyed bulb or one at exactly layer 1.
                PlayNear(world, () => !bulb || bulb.layer < 2, new int2(3, 0));
                Assert.True(!bulb || bulb.layer == 1);
            }
        }

        [Fact]
        public void SurpriseOpensAtLevelFourAndDropsPearlsOnAClickBoardWhereATappedGroupHitsItsPaint()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                world.InHouse();
                Manager.Get<MinigameManager>().currentData.currentLevel = 3;
                // At level 3 the surprise passive booster is refused, and the LevelNotEnough popup
                // appears instead.
                string screen = world.Shown("click Minigame", "frames 30", "click PassiveBoosterCounter(Clone) 2", "frames 30", "screen");
                Assert.Contains("LevelNotEnough(Clone)", screen);
            }
            using (var world = AtLevel(4, "click PassiveBoosterCounter(Clone) 2", "frames 10"))
            {
                Assert.IsType<MatchClickRule>(SessionInfo.current.rule);
                Assert.Equal(8, All<Pearl>().Length);
                Assert.Equal(new[] { 2, 2, 2, 2 }, All<Paint>().Select(p => p.layer));
                // A move count is captured so that tapping a lone chip (a group of one) can be
                // shown to cost nothing.
                int moves = SessionInfo.current.movesLeft;
                var single = Slot.allActive.Values.First(s => Group(s) == 1);
                world.Run($"tap {single.position.x} {single.position.y}", "frames 10");
                Assert.Equal(moves, SessionInfo.current.movesLeft);

                // At most 30 taps; each one hits the group of three or more nearest any paint,
                // stopping as soon as some paint has dropped below layer 2.
                for (int i = 0; i < 30 && All<Paint>().All(p => p.layer == 2); i++)
                {
                    var tap = Slot.allActive.Values.Where(s => Group(s) >= 3).OrderBy(s => All<Paint>().Min(p => p.slot.position.FourSideDistanceTo(s.position))).First();
                    world.Run($"tap {tap.position.x} {tap.position.y}", "frames 60");
                }
                Assert.True(SessionInfo.current.movesLeft < moves);
                Assert.Contains(All<Paint>(), p => p.layer == 1);
            }
        }

        [Fact]
        public void SurprisePickedBeforeEachLevelAfterTheFourthDropsPearls()
        {
            // Levels 5 to 8 inclusive each get a fresh launch with the surprise picked.
            for (int level = 5; level <= 8; level++)
            {
                using (var world = AtLevel(level, "click PassiveBoosterCounter(Clone) 2", "frames 10"))
                {
                    Assert.Equal(8, All<Pearl>().Length);
                }
            }
        }

        [Fact]
        public void ObjectSwapAtLevelFiveSwapsTwoChipsTheFishIsCollectedAndMatchesBesideTheShelfShowItsPieces()
        {
            using (var world = AtLevel(5))
            {
                var fish = All<IngredientFishChip>().Single();
                var shelf = All<Shelf2x2>().Single();
                Assert.Equal(4, shelf.GetSlots().Count);
                // This counts the active leaf transforms under the spawner, excluding the spawner
                // itself, as the shelf's shown pieces; there are none before any hit.
                Assert.Equal(0, shelf.spawner.GetComponentsInChildren<UnityEngine.Transform>().Count(t => t.childCount == 0 && t.gameObject.activeSelf && t != shelf.spawner.transform));
                var a = Slot.allActive[new int2(0, 6)].chip;
                var b = Slot.allActive[new int2(6, 6)].chip;
                // Object swap is armed, then the two slots are tapped in turn; afterwards each
                // chip should sit in the other's slot.
                world.Run("click BoosterCounter(Clone) 3", "frames 20", "tap 0 6", "frames 10", "tap 6 6", "frames 200");
                Assert.Equal(b, Slot.allActive[new int2(0, 6)].chip);
                Assert.Equal(a, Slot.allActive[new int2(6, 6)].chip);

                // The test waits until the fish chip is destroyed and the shelf has lost at least
                // one of its four layers.
                PlayNear(world, () => !fish && shelf.layer < 4, new int2(4, 2), new int2(5, 2), new int2(3, 0), new int2(3, 1), new int2(6, 0), new int2(6, 1));
                Assert.False(fish);
                Assert.True(shelf.layer < 4);
                // One piece shows for each lost layer; for example, a shelf at layer 3 shows 4 - 3
                // = 1 piece.
                Assert.Equal(4 - shelf.layer, shelf.spawner.GetComponentsInChildren<UnityEngine.Transform>().Count(t => t.childCount == 0 && t.gameObject.activeSelf && t != shelf.spawner.transform));
                Assert.Equal("0", SessionInfo.current.GetGoals()[0].GetCurrentCounters(SessionInfo.current)[1].counter.text);
            }
        }

        [Fact]
        public void EachMatchBesideTheGeneratorSpawnsAStoneAndTheBigShelfTakesItsHits()
        {
            using (var world = AtLevel(6))
            {
                var shelf = All<Shelf3x3>().Single();
                Assert.Equal(9, shelf.GetSlots().Count);
                Assert.Empty(All<StoneChip>());
                // Each match beside the generator adds a new stone; the set counts each one seen once.
                var stones = new System.Collections.Generic.HashSet<StoneChip>();
                // The callback runs before every iteration, so stones created and then destroyed
                // between checks can still be missed; those that are seen accumulate in the set.
                PlayNear(world, () => { stones.UnionWith(All<StoneChip>()); return stones.Count >= 2; }, new int2(3, 5));
                Assert.True(stones.Count >= 2);
                // The generator is still on the board after the matches beside it.
                Assert.Single(All<SmallGenerator>());
                PlayNear(world, () => shelf.layer < 9, new int2(2, 3), new int2(3, 3), new int2(4, 3), new int2(1, 1), new int2(5, 1));
                Assert.True(shelf.layer < 9);
            }
        }

        [Fact]
        public void AfterAMoveTheWaterSinksTheChipsOnIt()
        {
            using (var world = AtLevel(7))
            {
                Assert.Equal(3, All<Water>().Length);
                // The chips sitting on water are captured before the move, because after it the
                // same slots hold different chips.
                var sunk = All<Water>().Select(w => w.slot.chip).ToArray();
                Assert.All(sunk, c => Assert.True(c));
                // A move above the water: a group of three with a top row chip does not reach its row.
                var tap = Slot.allActive.Values.First(s => s.position.y == 6 && Group(s) == 3);
                world.Run($"tap {tap.position.x} {tap.position.y}", "frames 200");
                // The captured chips are destroyed, yet every water slot holds a chip again once
                // the board refills.
                Assert.All(sunk, c => Assert.False(c));
                Assert.All(All<Water>(), w => Assert.True(w.slot.chip));
            }
        }

        [Fact]
        public void TransmogrifyAtLevelEightMakesBombsAndACrossLayersTheColouredFlowers()
        {
            using (var world = AtLevel(8))
            {
                Assert.Equal(new[] { ItemColor.Red, ItemColor.Blue }, All<ColoredFlower>().Select(f => f.color));
                // Transmogrify tapped at (3,3) leaves three simple bombs on the board.
                world.Run("click BoosterCounter(Clone) 4", "frames 20", "tap 3 3", "frames 300");
                Assert.Equal(3, All<SimpleBomb>().Length);
                world.Run("click BoosterCounter(Clone) 1", "frames 20", "tap 3 0", "frames 300");
                // A cross at (3,0) leaves both coloured flowers below layer 3.
                Assert.Equal(2, All<ColoredFlower>().Count(f => f.layer < 3));
            }
        }

        // Two colours in a checkerboard leave no group; nearly every mix of them lines three up.
        [Fact]
        public void AClickBoardWithNoGroupShufflesAndGoesOnToThePlayersTurn()
        {
            using (var world = AtLevel(2))
            {
                var rule = (MatchClickRule) SessionInfo.current.rule;
                int moves = SessionInfo.current.movesLeft;
                // Each simple chip is coloured by the parity of x + y, for example (0,0) red and
                // (1,0) blue, so no two straight neighbours match.
                foreach (var slot in Slot.allActive.Values.Where(s => s.chip is SimpleChip))
                    slot.chip.color = (slot.position.x + slot.position.y) % 2 == 0 ? ItemColor.Red : ItemColor.Blue;
                // Setting the mode to Gravity hands control back to the rule's own cycle; after
                // 300 frames it must be back in Wait, still in the Minigame state, with no move
                // spent.
                rule.SetMode(PlayingMode.Gravity);
                world.Run("frames 300");
                Assert.Equal(PlayingMode.Wait, rule.GetMode());
                Assert.IsType<States.Minigame>(Manager.Get<StateMachineManager>().currentState);
                Assert.Equal(moves, SessionInfo.current.movesLeft);
            }
        }

        // The chips of one colour that touch the slot's chip, with it.
        static int Group(Slot slot)
        {
            // The flood fill starts from the slot only when it holds a SimpleChip, so any other
            // content yields 0. The list grows while it is walked, and only straight neighbours
            // join; red chips at (0,0), (1,0) and (1,1) give 3.
            var group = slot.chip is SimpleChip ? new[] { slot }.ToList() : new System.Collections.Generic.List<Slot>();
            for (int i = 0; i < group.Count; i++)
                foreach (var next in group[i].nearSlot.Where(n => n.Key.IsStraight()).Select(n => n.Value))
                    if (next.chip is SimpleChip && next.chip.color == slot.chip.color && !group.Contains(next))
                        group.Add(next);
            // The count includes the starting slot, so 1 means a lone chip.
            return group.Count;
        }
    }
}

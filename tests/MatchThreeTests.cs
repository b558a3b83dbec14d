using System.Linq;
using Common.Managers;
using States;
using Xunit;

namespace Tests
{
    // The match-three engine's calls into the game: the chip bag, the AI test's goal records (in
    // MinigameTests), and the boosters that change the board.
    public class MatchThreeTests
    {
        static StateMachineManager States => Manager.Get<StateMachineManager>();
        static MatchClickRule Rule => (MatchClickRule) SessionInfo.current.rule;

        // In the minigame at level 8, where every booster is unlocked: the buttons are Cross, Glove,
        // ObjectSwap and Transmogrify.
        static World AtLevel8()
        {
            var world = new World().Started();
            world.Run("click SkipTutorial");
            world.InHouse();
            Manager.Get<MinigameManager>().currentData.currentLevel = 8;
            world.Run("click Minigame", "frames 30", "click PlayButton", "frames 200");
            return world;
        }

        [Fact]
        public void BagRandomizationFromDevSettingsFillsTheAiTestsBoardFromTheChipBag()
        {
            using (var world = new World().Started())
            {
                world.Run("click SkipTutorial");
                world.InHouse();
                // A bag of 10 holds one gray bomb in 11 chips (the default difficulty's 5% of bombs, rounded up).
                Assert.Contains("BagRandomization [toggle, on]", world.Shown("click DevSettings", "frames 30", "click BagRandomization", "type BagSize 10", "screen"));
                // The AI test starts its level before it sets the bag up; the board comes from the bag all the same.
                world.Run("click Accept", "frames 30", "click RunAI");
                // Between two tries the board is empty.
                world.Wait(() => Slot.allActive.Values.Any(s => s.chip));
                Assert.Contains(Slot.allActive.Values, s => s.chip is GrayBomb);
            }
        }

        // The top row's slot: no chip falls after it is hit, so the board settles before the strikes land.
        [Fact]
        public void CrossUsedTwiceLeavesNoEmptySlot()
        {
            using (var world = AtLevel8())
            {
                for (int use = 0; use < 2 && States.currentState is Minigame; use++)
                {
                    world.Run("click BoosterCounter(Clone) 1", "frames 20", "tap 3 6", "frames 300");
                    Assert.DoesNotContain(Slot.allActive.Values, s => !s.chip && (!s.block || s.block.CanItContainChip()));
                    Assert.True(Rule.GetMode() == PlayingMode.Wait || !(States.currentState is Minigame));
                }
            }
        }

        // Taps on the bombs come first, until a bomb is matched.
        [Fact]
        public void TransmogrifyBombsMatchAndExplode()
        {
            using (var world = AtLevel8())
            {
                int matched = 0, exploded = 0;
                System.Action<ISlotContent> listener = c =>
                {
                    matched += c is SimpleBomb && c.context?.reason == HitReason.Matching ? 1 : 0;
                    exploded += c.context?.reason == HitReason.Reaction ? 1 : 0;
                };
                Project.onSlotContentPrepareToDestroy.AddListener(listener);
                world.Run("click BoosterCounter(Clone) 4", "frames 20", "tap 3 3", "frames 120");
                Assert.All(ILiveContent.GetAll<SimpleBomb>(), b => Assert.True(ItemColorUtils.IsPhysicalColor(b.color)));
                for (int i = 0; i < 200 && matched == 0 && States.currentState is Minigame; i++)
                {
                    if (Rule.GetMode() != PlayingMode.Wait)
                    {
                        world.Run("frames 5");
                        continue;
                    }
                    // A tap that hits no group of three leaves the turn waiting for the next.
                    foreach (var slot in ILiveContent.GetAll<SimpleBomb>().Select(b => b.slot).Concat(Slot.allActive.Values).ToList())
                        if (Rule.GetMode() == PlayingMode.Wait)
                            world.Run($"tap {slot.position.x} {slot.position.y}");
                    world.Run("frames 60");
                }
                Project.onSlotContentPrepareToDestroy.RemoveListener(listener);
                Assert.True(matched > 0);
                Assert.True(exploded > 0);
            }
        }
    }
}

using Xunit;

namespace Tests
{
    // The match-three engine's calls into the game: the chip bag, the AI test's goal records (in
    // MinigameTests), and the boosters that change the board.
    public class MatchThreeTests
    {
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
                world.Run("click Accept", "frames 30", "click RunAI", "frames 60");
                Assert.Contains(Slot.allActive.Values, s => s.chip is GrayBomb);
            }
        }
    }
}

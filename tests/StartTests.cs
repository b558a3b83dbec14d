/*
 * Checks the first launch: the policy popup with its accept button, the move to LevelChooser once
 * it is accepted, and that a Restart on the kept data goes to LevelChooser without the popup.
 */
using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstLaunchAsksForConsentThenOpensTheFirstHouseAndTheNextLaunchSkipsThePopup()
        {
            using (var world = new World())
            {
                string shown = world.Run("frames 5", "screen");
                // The screen dump lists the active states, here with the popup stacked over
                // InitialLoading.
                Assert.Contains("states: InitialLoading, PolicyPopupState", shown);
                Assert.Contains("AcceptButton [button]", shown);

                shown = world.Run("click AcceptButton", "frames 60", "screen");
                Assert.Contains("states: LevelChooser", shown);
                Assert.Contains("\"Seaside Cottage\"", shown);

                world.Restart();
                shown = world.Run("frames 60", "screen");
                Assert.DoesNotContain("PolicyPopupState", shown);
                Assert.Contains("states: LevelChooser", shown);
            }
        }
    }
}

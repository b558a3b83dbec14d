using Common.Managers;
using Xunit;

namespace Tests
{
    public class DialogueTests
    {
        static LevelRuntimeData House => Manager.Get<LevelManager>().levelThings.GetActiveLevel().levelData.data;

        static BoosterCounterButton Glove => UnityEngine.Object.FindObjectOfType<BoosterCounterButton>();

        // Entering the first house starts the tutorial dialogue (not the house's own); in the
        // minigame it highlights the glove, waits for its activation and for its use to finish.
        [Fact]
        public void TutorialDialogueLeadsThroughTheGloveInTheFirstMinigame()
        {
            using (var world = new World().Started())
            {
                var boosters = Manager.Get<BoosterManager>();
                boosters.AddBooster("GloveBooster", -boosters.GetBoosterCount("GloveBooster"));
                world.InHouse();
                Assert.True(Dialogue.isDialogActive);
                Assert.False(House.startDialogRun);

                string screen = world.Shown("click Minigame", "frames 30", "click PlayButton", "frames 200", "screen");
                Assert.Contains("Count \"1\"", screen);
                Assert.Equal("Selector", Glove.transform.parent.name);

                // While the dialogue runs, a second click does not cancel the armed booster.
                world.Run("click BoosterCounter(Clone)", "frames 20", "click BoosterCounter(Clone)", "frames 20");
                Assert.Equal(ControlAssistant.ControlMode.Click, ControlAssistant.main.GetMode());
                Assert.True(Dialogue.isDialogActive);

                world.Run("tap 3 3", "frames 200");
                Assert.False(Dialogue.isDialogActive);
                Assert.Empty(ILiveContent.GetAll<Dialogue>());
                Assert.Equal(0, boosters.GetBoosterCount("GloveBooster"));
                Assert.Equal("Boosters", Glove.transform.parent.name);
            }
        }

        [Fact]
        public void ScriptsKeepKnownActionsInOrderAndSkipUnknownOnes()
        {
            var actions = Dialogue.CreateActionList("<Dialogue><Say text=\"Hi\" /><ActionHighlightBooster boosterName=\"CrossBooster\" /><ActionWaitForBoosterUseFinish /></Dialogue>");
            Assert.Equal(2, actions.Count);
            Assert.Equal("CrossBooster", Assert.IsType<ActionHighlightBooster>(actions[0]).boosterName);
            Assert.IsType<ActionWaitForBoosterUseFinish>(actions[1]);
        }

        // Level 2 is not one of the levels whose boosters pass a running dialogue.
        [Fact]
        public void RunningDialogueBlocksBoostersOutsideThePassLevels()
        {
            using (var world = new World().Started().InHouse())
            {
                Manager.Get<MinigameManager>().OnSuccess();
                world.Run("click Minigame", "frames 30", "click PlayButton", "frames 200");
                Assert.False(Dialogue.CanUseBooster());
                int stock = Manager.Get<BoosterManager>().GetBoosterCount("GloveBooster");
                world.Run("click BoosterCounter(Clone)", "frames 20", "tap 3 3", "frames 200");
                Assert.Equal(ControlAssistant.ControlMode.Regular, ControlAssistant.main.GetMode());
                Assert.Equal(stock, Manager.Get<BoosterManager>().GetBoosterCount("GloveBooster"));
                Assert.True(Dialogue.isDialogActive);

                // Killed mid-run, the dialogue lets boosters and saving in again.
                ILiveContent.GetAll<Dialogue>()[0].Kill();
                Assert.True(Dialogue.CanUseBooster());
                Assert.True(SessionInfo.current.settings.allowsToSave);
            }
        }

        // Without the tutorial, the house's start dialogue runs on the first visit only, also after
        // a new launch; the house's dialogue button runs it again.
        [Fact]
        public void HouseStartDialogueRunsOnceAcrossLaunches()
        {
            int started = 0;
            Dialogue.onDialogStarted = () => started++;
            try
            {
                using (var world = new World().Started())
                {
                    world.Run("click SkipTutorial");
                    world.InHouse();
                    Assert.Equal(1, started);
                    Assert.True(House.startDialogRun);
                    Assert.False(Dialogue.isDialogActive);

                    world.Restart();
                    world.InHouse();
                    Assert.Equal(1, started);
                    world.Run("click RunDialog", "frames 5");
                    Assert.Equal(2, started);
                }
            }
            finally
            {
                Dialogue.onDialogStarted = null;
            }
        }
    }
}

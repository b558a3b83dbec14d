/*
 * Exercises the minigame from the house: winning, the glove booster, running out of moves,
 * quitting, the AI test runner and the end screen after the last level. InMinigame opens the first
 * level past the tutorial. Play makes swaps through the host's taps, polling the rule's mode so
 * that it taps only while the board waits for input. RunAI starts the AI test and polls until the
 * state machine is back at Gameplay, then returns the supervisor whose counters and per-try
 * records the tests read. Values read before an action, such as coins, energy or booster stock,
 * are the baselines the asserts compare against.
 */
using System.Linq;
using Common.Managers;
using States;
using Xunit;

namespace Tests
{
    public class MinigameTests
    {
        static StateMachineManager States => Manager.Get<StateMachineManager>();

        // From the house: the minigame button, the passive booster popup's play button, the board.
        // Past the tutorial, whose dialogue would hold the first minigame's booster.
        static World InMinigame()
        {
            var world = new World().Started();
            world.Run("click SkipTutorial");
            world.InHouse();
            // The frame counts leave time for the popup and then the board to appear before the
            // first tap.
            world.Run("click Minigame", "frames 30", "click PlayButton", "frames 200");
            return world;
        }

        // Swaps through the host's taps while the board is the current state, each time the move
        // that breaks the most goal chips, until a popup comes up.
        static void Play(World world)
        {
            while (States.currentState is Minigame)
            {
                // Read again on each pass, because the session's rule and level belong to
                // whichever board is current.
                var rule = (MatchThreeSwapRule) SessionInfo.current.rule;
                // Only the first goal's colours count when moves are ranked.
                var goal = LevelDesign.selected.goals[0].targets.Select(t => t.color).ToList();
                // While the rule is busy, no tap is made: five frames pass and the check repeats.
                if (rule.GetMode() != PlayingMode.Wait)
                {
                    world.Run("frames 5");
                    continue;
                }
                // Each found move is scored by how many chips in its solution have a goal colour,
                // and the highest is played. OrderByDescending is stable, so ties keep the order
                // FindMoves gave.
                var move = rule.FindMoves().OrderByDescending(m => m.solution.contents.Count(c => goal.Contains(c.color))).First();
                world.Run($"tap {move.from.x} {move.from.y}", $"tap {move.to.x} {move.to.y}", "frames 5");
            }
            // Once the state has changed, 90 frames let the result popup appear before callers
            // read the screen.
            world.Run("frames 90");
        }

        [Fact]
        public void WinningTheMinigamePaysCoinsAndMovesLevelAndChestOn()
        {
            using (var world = InMinigame())
            {
                // These baselines are read after the level has started, so the energy baseline
                // already lacks the point spent on entry.
                int coins = Manager.Get<CurrencyManager>().currency.Value;
                int energy = Manager.Get<EnergyManager>().currentEnergy.Value;
                int reward = Manager.Get<ModelManager>().minigame.GetLevelReward(1).soft;
                // Level 1 starts with 25 moves on the counter.
                Assert.Contains("Count \"25\"", world.Shown("screen"));
                Play(world);
                string screen = world.Shown("screen");
                Assert.Contains("\"YOU WIN!\"", screen);
                // The win popup shows level 1's soft reward from the model.
                Assert.Contains("Count \"" + reward + "\"", screen);
                Assert.Contains("State: set Gameplay (stack: Gameplay)", world.Shown("click MainButton", "frames 120"));
                // Returning home pays that reward and adds one energy point over the baseline. It
                // also moves the player to level 2 and adds one step to the level chest.
                Assert.Equal(coins + reward, Manager.Get<CurrencyManager>().currency.Value);
                Assert.Equal(energy + 1, Manager.Get<EnergyManager>().currentEnergy.Value);
                Assert.Equal(2, Manager.Get<MinigameManager>().currentData.currentLevel);
                Assert.Equal(1, Manager.Get<ChestManager>().levelChest.GetCurrentProgress());
                Assert.Contains("Level \"2\"", world.Shown("screen"));
            }
        }

        [Fact]
        public void GloveHitsTheTappedSlotForOneFromStockCancelKeepsItNoneOpensTheShop()
        {
            using (var world = InMinigame())
            {
                var boosters = Manager.Get<BoosterManager>();
                int stock = boosters.GetBoosterCount("GloveBooster");
                int moves = SessionInfo.current.movesLeft;
                // The first click on the booster counter picks the glove and the second puts it
                // back, so the stock is unchanged and control returns to Regular.
                world.Run("click BoosterCounter(Clone)", "frames 20", "click BoosterCounter(Clone)", "frames 20");
                Assert.Equal(stock, boosters.GetBoosterCount("GloveBooster"));
                Assert.Equal(ControlAssistant.ControlMode.Regular, ControlAssistant.main.GetMode());

                Assert.Contains("GloveBooster", world.Shown("click BoosterCounter(Clone)", "frames 20", "screen"));
                // Kept from before the tap. Assert.False uses the chip's bool conversion, which
                // reads false once the chip is destroyed.
                var chip = Slot.allActive[new int2(3, 3)].chip;
                string screen = world.Shown("tap 3 3", "frames 200", "screen");
                Assert.False(chip);
                // One glove is spent, the counter label shows the new stock, and no move is taken.
                Assert.Equal(stock - 1, boosters.GetBoosterCount("GloveBooster"));
                Assert.Contains("Count \"" + (stock - 1) + "\"", screen);
                Assert.Equal(moves, SessionInfo.current.movesLeft);

                // Worked: with a stock of 3, one use leaves 2, and adding 1 − 3 = −2 leaves 0. A
                // click with none left opens the shop and selects no booster.
                boosters.AddBooster("GloveBooster", 1 - stock);
                Assert.Contains("BoosterShop(Clone)", world.Shown("click BoosterCounter(Clone)", "frames 20", "screen"));
                Assert.Equal("", BoosterAssistant.main.GetCurrentBoosterName());
            }
        }

        // Out of moves, through the connector's add-moves button that the game wires to the rule's
        // out-of-moves handler (the level designs cascade to a win before moves run out): moves are
        // offered for diamonds once, then the level is lost.
        [Fact]
        public void OutOfMovesSellsMovesForDiamondsOnceThenTheLevelIsLost()
        {
            using (var world = InMinigame())
            {
                var currency = Manager.Get<CurrencyManager>();
                var minigames = Manager.Get<MinigameManager>();
                int price = Manager.Get<ModelManager>().currency.moreMovesPrice;
                int diamonds = currency.hardCurrency.Value;
                int coins = currency.currency.Value;
                // The fresh player's diamonds must be below the moves price for the first offer to
                // fail.
                Assert.True(diamonds < price);
                // The cheat button brings up the out-of-moves popup at once, with the counter
                // still at 25.
                Assert.Contains("\"OUT OF MOVES\"", world.Shown("click AddMovesCheat", "frames 30", "screen"));
                // Accepting with too few diamonds shows NO DIAMONDS and spends nothing.
                Assert.Contains("\"NO DIAMONDS\"", world.Shown("click MainButton", "frames 30", "screen"));
                Assert.Equal(diamonds, currency.hardCurrency.Value);
                Assert.Equal(25, SessionInfo.current.movesLeft);
                // The shop closed without buying: the purchase is tried again, fails, the level is lost.
                string output = world.Shown("click MainButton", "frames 30", "click Close", "frames 120");
                // The lost level pops Minigame and returns to the house with a win streak of −1.
                Assert.Contains("State: pop Minigame (stack: Gameplay, HintLoading)", output);
                Assert.EndsWith("State: set Gameplay (stack: Gameplay)", output.Trim());
                Assert.Equal(-1, minigames.currentData.winStreak);

                // Second try: with exactly the price added, buying brings diamonds back to the
                // baseline and adds buyMovementMoves to the 25.
                world.Run("click Minigame", "frames 30", "click PlayButton", "frames 200");
                currency.AddHardCurrency(price);
                world.Run("click AddMovesCheat", "frames 30");
                Assert.Contains("(stack: Gameplay, HintLoading, Minigame)", world.Shown("click MainButton", "frames 30"));
                Assert.Equal(diamonds, currency.hardCurrency.Value);
                Assert.Equal(25 + Manager.Get<ModelManager>().minigame.buyMovementMoves, SessionInfo.current.movesLeft);
                // The next out-of-moves offers nothing more and loses the level. Level stays 1,
                // the streak goes from −1 to −2, and no coins are paid.
                Assert.Contains("\"YOU LOSE\"", world.Shown("click AddMovesCheat", "frames 30", "screen"));
                Assert.Contains("State: set Gameplay (stack: Gameplay)", world.Shown("click MainButton", "frames 120"));
                Assert.Equal(1, minigames.currentData.currentLevel);
                Assert.Equal(-2, minigames.currentData.winStreak);
                Assert.Equal(coins, currency.currency.Value);
            }
        }

        [Fact]
        public void QuittingAfterAskingLosesTheLevelAndItsEnergy()
        {
            using (var world = InMinigame())
            {
                int energy = Manager.Get<EnergyManager>().currentEnergy.Value;
                // Quit asks first; cancelling keeps the board and leaves Minigame on the stack.
                Assert.Contains("\"EXIT LEVEL\"", world.Shown("click Quit", "frames 30", "screen"));
                Assert.Contains("(stack: Gameplay, HintLoading, Minigame)", world.Shown("click CancelButton", "frames 30"));
                Assert.NotEmpty(Slot.allActive);
                // Confirming clears the slots and keeps level 1, sets the streak to −1, and
                // returns none of the energy spent on entry.
                Assert.Contains("State: set Gameplay (stack: Gameplay)", world.Shown("click Quit", "frames 30", "click MainButton", "frames 120"));
                Assert.Empty(Slot.allActive);
                Assert.Equal(1, Manager.Get<MinigameManager>().currentData.currentLevel);
                Assert.Equal(-1, Manager.Get<MinigameManager>().currentData.winStreak);
                Assert.Equal(energy, Manager.Get<EnergyManager>().currentEnergy.Value);
            }
        }

        // Runs the AI test on the level shown and waits for the house.
        static AISupervisor RunAI(World world)
        {
            world.Run("click RunAI");
            // Polls in 100-frame steps, up to 200 times, for Gameplay. If it never comes, the
            // IsType assert fails.
            for (int i = 0; i < 200 && !(States.currentState is Gameplay); i++)
            {
                world.Run("frames 100");
            }
            Assert.IsType<Gameplay>(States.currentState);
            // The supervisor singleton holds the finished run's counters and records.
            return MonoBehaviourSingleton<AISupervisor>.get;
        }

        [Fact]
        public void AiRunPlaysTheLevelForEachTryThenReturnsToTheHouse()
        {
            using (var world = new World().Started())
            {
                world.InHouse();
                int coins = Manager.Get<CurrencyManager>().currency.Value;
                var supervisor = RunAI(world);
                // Every try ran, because currentTest reached numberOfTries.
                Assert.Equal(supervisor.numberOfTries, supervisor.currentTest);
                int won = supervisor.numberOfTries - supervisor.numberOfFailedTests;
                Assert.True(won > 0);
                // Each won try recorded its goal with the moves it took.
                Assert.Equal(won, supervisor.tries.Count(t => t.Count > 0));
                // Each recorded move count lies within level 1's 25 moves.
                Assert.All(supervisor.tries.SelectMany(t => t.Values), moves => Assert.InRange(moves, 1, 25));
                // The level moves on once per win, and coins grow by level 1's soft reward times
                // the number of wins.
                Assert.Equal(1 + won, Manager.Get<MinigameManager>().currentData.currentLevel);
                Assert.Equal(coins + Manager.Get<ModelManager>().minigame.GetLevelReward(1).soft * won, Manager.Get<CurrencyManager>().currency.Value);
            }
        }

        // With level 1 cut to 3 moves, tries run out; the AI is given more and plays on.
        [Fact]
        public void AiTriesThatRanOutOfMovesAreRecordedWithTheMovesMadeAndAreNoWins()
        {
            using (var world = new World().Started().InHouse())
            {
                // Cutting the design to 3 moves makes tries run out. The records then hold counts
                // above 3: the moves the AI played after it was given more.
                Manager.Get<MinigameManager>().GetDesignAt(1).movesCount = 3;
                var supervisor = RunAI(world);
                Assert.Contains(supervisor.tries.SelectMany(t => t.Values), moves => moves > 3);
                // Tries that ran out are neither failed nor wins, so numberOfWins falls short of
                // the non-failed count.
                Assert.True(supervisor.numberOfWins < supervisor.numberOfTries - supervisor.numberOfFailedTests);
            }
        }

        [Fact]
        public void AfterTheLastLevelTheEndScreenLeadsBackToTheHouse()
        {
            using (var world = new World().Started())
            {
                world.InHouse();
                // Eight OnSuccess calls pass every level without playing; the next play opens
                // EndGame over Gameplay.
                for (int i = 0; i < 8; i++)
                {
                    Manager.Get<MinigameManager>().OnSuccess();
                }
                string screen = world.Shown("click Minigame", "frames 30", "click PlayButton", "frames 60", "screen");
                Assert.Contains("states: Gameplay, EndGame", screen);
                Assert.Contains("\"CONTINUE\"", screen);
                // Continue pops EndGame, leaving only Gameplay.
                Assert.Contains("State: pop EndGame (stack: Gameplay)", world.Shown("click Continue", "frames 30"));
            }
        }
    }
}

/*
 * Runs a batch of automated test plays of one level and logs statistics about them. InitTest
 * resets the counters, sets Time.timeScale and fetches the level's design. Each run then calls
 * StartTest to add a fresh goal-to-moves record, and OnGoalCompleted to fill that record. EndTest
 * tallies wins and moves and returns false until numberOfTries runs have ended; it then logs
 * per-goal values, their min and max, the win rate and the moves usage, and returns true.
 */
using System.Collections.Generic;
using Common.Managers;
using Event.MarkerEvent;
using UnityEngine;

public class AISupervisor : MonoBehaviourSingleton<AISupervisor>
{
    /// <summary>
    /// One dictionary per run, mapping a goal name to the move count when it was completed; a goal
    /// completed again in the same run overwrites its entry.
    /// </summary>
    public List<Dictionary<string, int>> tries;
    public int numberOfTries = 10;
    public int timeScale = 10;
    public int numberOfWins;

    public int currentTest;
    public int numberOfFailedTests;
    public int levelNumber;
    public int sumOfMoves;
    public LevelDesign currentDesign;
    
    public void InitTest(int levelNumber)
    {
        tries = new List<Dictionary<string, int>>();
        currentTest = 0;
        numberOfWins = 0;
        numberOfFailedTests = 0;
        sumOfMoves = 0;
        // Game time runs timeScale times faster (10 by default), so the simulated runs play out
        // faster.
        Time.timeScale = timeScale;
        this.levelNumber = levelNumber;
        currentDesign = Manager.Get<MinigameManager>().GetDesignAt(levelNumber);
    }

    public void StartTest()
    {
        currentTest++;
        tries.Add(new Dictionary<string, int>());
    }

    public void OnGoalCompleted(string goal, int moves)
    { 
        // Before InitTest has run, tries is null and completions are ignored.
        if(tries != null)
            tries[tries.Count-1][goal] = moves;
    }

    public int GetCurrentMax()
    {
        // Gives the highest move count among goals completed in the latest run, or int.MinValue if
        // that run completed none.
        int currentMax = int.MinValue;
        foreach (var record in tries[tries.Count-1])
        {
            if (record.Value > currentMax)
            {
                currentMax = record.Value;
            }
        }
        return currentMax;
    }

    public bool EndTest(bool wasTryASuccess)
    {
        // A win needs a successful run whose goals were all done in fewer moves than the design
        // allows: with movesCount 20, a max of 18 counts and a max of 20 does not.
        if (currentDesign.movesCount > GetCurrentMax() && wasTryASuccess)
        {
            numberOfWins++;
        }
        if (wasTryASuccess)
        {
            // Clamping at 0 keeps the int.MinValue of a run with no goals out of the sum.
            sumOfMoves += Mathf.Max(GetCurrentMax(), 0);
        }
        else
        {
            numberOfFailedTests++;
        }
        
        
        
        // currentTest counts StartTest calls, so the report is only built once that many runs have
        // started and this one has ended.
        if (currentTest < numberOfTries)
            return false;
        
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        Dictionary<string, int> currentMin = new Dictionary<string, int>();
        Dictionary<string, int> currentMax = new Dictionary<string, int>();
        foreach (var measure in tries)
        {
            foreach (var record in measure)
            {
                builder.AppendFormat("{0}:{1}", record.Key, record.Value);
                builder.AppendLine();

                if (currentMin.ContainsKey(record.Key))
                {
                    if (currentMin[record.Key] > record.Value)
                    {
                        currentMin[record.Key] = record.Value;
                    }
                }
                else
                {
                    currentMin[record.Key] = record.Value;
                }
                
                if (currentMax.ContainsKey(record.Key))
                {
                    if (currentMax[record.Key] < record.Value)
                    {
                        currentMax[record.Key] = record.Value;
                    }
                }
                else
                {
                    currentMax[record.Key] = record.Value;
                }
            }
        }
        
        builder.AppendLine();
        foreach (var record in currentMin)
        {
            builder.AppendFormat("min {0}:{1}", record.Key, record.Value);
            builder.AppendLine();
        }
        foreach (var record in currentMax)
        {
            builder.AppendFormat("max {0}:{1}", record.Key, record.Value);
            builder.AppendLine();
        }

        // The win rate counts successful runs only: 10 tries with 2 failed and 6 wins gives 6/8 =
        // 0.75.
        builder.AppendFormat("{0}:{1}", ("wins"), numberOfWins / (float)(numberOfTries - numberOfFailedTests));
        builder.AppendLine();
        
        // Share of the allowed moves that was used on average: sumOfMoves 120 over 8 successes
        // with movesCount 20 gives 120/160 = 0.75.
        builder.AppendFormat("{0}:{1}", ("movesUsage"), sumOfMoves / (float) ((numberOfTries - numberOfFailedTests) * currentDesign.movesCount));
        Debug.LogError(builder.ToString());
        return true;
    }
}

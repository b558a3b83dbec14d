/*
 * Carries the level number, AI flag and booster list into a minigame state; the list is kept by
 * reference.
 */
using System.Collections.Generic;
using Common.Managers.States;

namespace States
{
    public class MinigameStartParam : StartParameter
    {
        public int levelSim;
        public bool ai;
        public List<IBooster> boosters;

        public MinigameStartParam(int levelSim, bool ai, List<IBooster> boosters)
        {
            this.levelSim = levelSim;
            this.ai = ai;
            this.boosters = boosters;
        }
    }
}

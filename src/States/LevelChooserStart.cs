/*
 * Start parameter for LevelChooser carrying two level indices; InitialLoading passes -1 for both.
 */
using Common.Managers.States;
using UnityEngine;

namespace States {
    public class LevelChooserStart : StartParameter {

        public int levelToStart = -1;
        public int levelToGo = -1;

        public LevelChooserStart(int levelToStart, int levelToGo) {
            this.levelToStart = levelToStart;
            this.levelToGo = levelToGo;
        }
    }
}

/*
 * A state whose connector buttons start and end a minigame. StartMinigame replaces
 * SessionInfo.current with a new session built from the level assistant's design at index 6 and
 * runs its rule; EndMinigame asks the session assistant to quit.
 */
using Common.Managers.States;
using Common.Managers.States.UI;
using UniRx;
using UnityEngine;
using UnityEngine.Purchasing.MiniJSON;
using Yurowm.GameCore;

namespace States
{
    public class Settings : HomeDesignState<SettingsConnector>
    {
    
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
        
            connector.Init(StartMinigame, EndMinigame);

        }

        public void StartMinigame()
        {
            LevelAssistant levelAssistant = GameObject.FindObjectOfType<LevelAssistant>();
            // The designs list must have an entry at index 6, and the new session is installed as
            // current before its rule runs.
            SessionInfo.current = new SessionInfo(MonoBehaviourAssistant<LevelAssistant>.main.designs[6]);
            SessionInfo.current.rule.Run();
        }

        public void EndMinigame()
        {
            MonoBehaviourAssistant<SessionAssistant>.main.Quit();
        }
      

    }
}

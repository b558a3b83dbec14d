/*
 * Exposes two buttons, and Init adds listeners that invoke the given start and quit actions; each
 * call to Init adds another listener rather than replacing the earlier one.
 */
using System;
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class SettingsConnector : UIConnector
    {
 

        public Button minigameBtn;
        public Button quitMinigameBtn;

        public void Init(Action minigameAction, Action quitMinigame)
        {
            minigameBtn.onClick.AddListener(() =>
            {
                minigameAction.Invoke();
            });
            
            quitMinigameBtn.onClick.AddListener(() =>
            {
                quitMinigame.Invoke();
            });
        }
    }
}

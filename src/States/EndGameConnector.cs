/*
 * Holds the end screen's texts and button, plus SpriteFromResources components that Init loads in
 * array order.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class EndGameConnector : UIConnector
    {
        public MultipleText endText;
        public MultipleText continueText;
        public Button continueButton;

        public SpriteFromResources[] toLoad;
        
        public void Init()
        {
            for (int i = 0; i < toLoad.Length; i++)
            {
                toLoad[i].Load();
            }
        }
    }
}

/*
 * Scene references for the language picker: the header text, the grid that receives language
 * entries, and the cancel button.
 */
using Common.Managers.States.UI;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class ChangeLanguageStateConnector : UIConnector
    {
        public MultipleText header;
        
        public Transform grid;
        
        public Button cancel;
    }
}

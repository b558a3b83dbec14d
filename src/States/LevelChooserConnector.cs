/*
 * Holds the level chooser's scene references, which LevelChooser wires. It sets the play label
 * from translations on Start and fills the title and description from a LevelData's keys.
 */
using Common.GameUI;
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class LevelChooserConnector : UIConnector
    {
        public Button nextLevel;
        public Button previousLevel;
        public Button reset;
        public Button unlock;
        public Button skipTutorial;
        public Button restoreTut;
        public Button enterLevel;
        public MultipleText multipleText;
        public TextMeshProUGUI playText;
        public SimpleRepeatButton swipeButton;

        public GameObject descriptionPanel;
        public TextMeshProUGUI levelTitle;
        public TextMeshProUGUI levelDescription;

      




        /// <summary>
        /// Looked up with GetComponent on every access.
        /// </summary>
        public Animator descriptionPanelAnimator => descriptionPanel.GetComponent<Animator>();

        private void Start()
        {
            multipleText.text = Manager.Get<TranslationsManager>().GetText("play.menu", "PLAY");
        }

        /// <summary>
        /// Each key is also its own fallback text; SetAllDirty forces the text meshes to rebuild.
        /// </summary>
        public void SetLevel(LevelData lvl)
        {
            levelTitle.text = Manager.Get<TranslationsManager>().GetText(lvl.titleKey, lvl.titleKey);
            levelTitle.SetAllDirty();
            levelDescription.text = Manager.Get<TranslationsManager>().GetText(lvl.descriptionKey, lvl.descriptionKey);
            levelDescription.SetAllDirty();
        }

        public void SetEmptyState()
        {
            Manager.Get<StateMachineManager>().SetState<Empty>(null);
        }
    }
}

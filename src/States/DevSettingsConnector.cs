/*
 * Developer panel for chip bag randomization and forced difficulty. Start loads the current bag
 * settings into the fields. Accept parses them back into the chip bag through SetValues and then
 * pops the state, while Close pops without saving. The randomization toggle writes straight to the
 * minigame manager, and both the difficulty toggle and the slider call ForceDifficulty with the
 * current values of both, so changing either keeps the two in step.
 */
using Common.Managers;
using Common.Managers.States;
using Common.Managers.States.UI;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace States
{
    public class DevSettingsConnector : UIConnector
    {
        public Toggle isActive;
        public InputField bagSize;
        public InputField sequenceSize;
        public InputField bombProb;
        public InputField chipProb;
        public Button closeButton;
        public Button acceptButton;
        public Toggle isDifficultyForce;
        public Slider difficultySlider;
        public TextMeshProUGUI difficultyValue;
        
        private void Start()
        {
            isActive.isOn = Manager.Get<MinigameManager>().bagRandomization;
            bagSize.text = Singleton<ChipBag>.get.bagSize.ToString();
            sequenceSize.text = Singleton<ChipBag>.get.colorSequenceSize.ToString();
            bombProb.text = Singleton<ChipBag>.get.grayBombProb.ToString();
            // SetValues takes the broom weight (the design's, if any) off the simple chip weight.
            chipProb.text = (Singleton<ChipBag>.get.simpleChipProb + (LevelDesign.selected != null ? LevelDesign.selected.broomProb : Singleton<ChipBag>.get.broomProb)).ToString();

            isActive.onValueChanged.AddListener(value =>
            {
                Manager.Get<MinigameManager>().bagRandomization = value;
            });

            acceptButton.AddClickListener(() =>
            {
                // int.Parse and float.Parse throw on text that is not a number, so the state is
                // popped only when every field parses.
                Singleton<ChipBag>.get.SetValues(int.Parse(bagSize.text), int.Parse(sequenceSize.text), float.Parse(bombProb.text),
                    float.Parse(chipProb.text), LevelDesign.selected);
                Manager.Get<StateMachineManager>().PopState();
            });

            closeButton.AddClickListener(() =>
            {
                Manager.Get<StateMachineManager>().PopState();
            });
            
            // The force toggle always starts off, whatever the manager holds; its listener is
            // added afterwards, so setting isOn here calls nothing.
            isDifficultyForce.isOn = false;
            isDifficultyForce.onValueChanged.AddListener(OnDifficultyForcedChanged);

            difficultySlider.onValueChanged.AddListener(OnDifficultyChanged);
        }

        private void OnDifficultyForcedChanged(bool value)
        {
            Manager.Get<PlayerSkillManager>().ForceDifficulty(value, difficultySlider.value);
        }

        private void OnDifficultyChanged(float value)
        {
            // For example, a slider value of 0.5 shows "Difficulty: 0.5"; Rebuild applies the
            // layout for the new text right away.
            difficultyValue.text = "Difficulty: " + value;
            difficultyValue.Rebuild(CanvasUpdate.Layout);
            Manager.Get<PlayerSkillManager>().ForceDifficulty(isDifficultyForce.isOn, value);
        }
    }
}

/*
 * End-of-game screen. Starting it fills the end and continue texts from translations, falling back
 * to built-in text, makes the continue button pop the state, and then has the connector load its
 * sprites.
 */
using Common.Managers;
using Common.Managers.States;

namespace States
{
    public class EndGame : HomeDesignState<EndGameConnector>
    {
        public override void StartState(StartParameter startParameter)
        {
            base.StartState(startParameter);
            connector.endText.text = Manager.Get<TranslationsManager>().GetText("endgame.end", "Lorem ipsum dolor sit amet, consectetur adipiscing elit. Aenean facilisis lacus eu turpis tincidunt, et.");
            connector.continueText.text = Manager.Get<TranslationsManager>().GetText("endgame.continue", "CONTINUE");
            
            connector.continueButton.AddClickListener(() =>
            {
                Manager.Get<StateMachineManager>().PopState();
            });
            
            connector.Init();
        }
    }
}

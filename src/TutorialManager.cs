/*
 * Tracks the player's position in a linear tutorial and keeps it in PlayerPrefs as JSON. The
 * tutorial property loads the saved state on first access. Steps advance one enum value at a time
 * up to Finish, and each change is saved.
 */
using Facebook.MiniJSON;
using Newtonsoft.Json;
using System.Collections.Generic;
using UnityEngine;

public class TutorialManager : Common.Managers.Manager
{
    public const string SAVE_KEY = "tutorial_state";

    public class Tutorial
    {
        public TutorialEnum currentStep;

        public Tutorial()
        {
            currentStep = TutorialEnum.AnimateEnter;
        }
    }

    public Tutorial _tutorial;

    public Dictionary<TutorialEnum, string> tutorialDialogs = new Dictionary<TutorialEnum, string>() { { TutorialEnum.DialogZoom, "mainTutorial" } };

    public Tutorial tutorial
    {
        get
        {
            if (_tutorial == null)
            {
                Load();
            }
            return _tutorial;
        }
    }

    public override void Init()
    {
        Load();
    }

    public void Save()
    {
        // Writes _tutorial as it stands, so it must be set or loaded before this is called.
        PlayerPrefs.SetString(SAVE_KEY, JsonConvert.SerializeObject(_tutorial));
    }

    public  void Clear()
    {
        _tutorial = new Tutorial();
        // Besides resetting the step, this adds currency equal to GetCostOfItem("a", "a") before
        // saving.
        Common.Managers.Manager.Get<CurrencyManager>().AddCurrency(Common.Managers.Manager.Get<ModelManager>().items.GetCostOfItem("a", "a"));
        Save();
    }

    public void Load()
    {
        string result = PlayerPrefs.GetString(SAVE_KEY, string.Empty);
        // A missing key returns the empty default, which starts a new tutorial at AnimateEnter.
        if (string.IsNullOrEmpty(result))
        {
            _tutorial = new Tutorial();
        }
        else
        {
            _tutorial = JsonConvert.DeserializeObject<Tutorial>(result);
        }
    }

    public bool CanRunStep(TutorialEnum step)
    {
        int currentStepVal = (int)tutorial.currentStep;
        int stepVal = (int)step;

        // A step may run only when it is exactly the current step, not an earlier or a later one.
        return currentStepVal == stepVal;
    }

    public TutorialEnum GetStep()
    {
        return tutorial.currentStep;
    }

    public void Skip()
    {
        // Unlike StepProgress, this does not call PlayerDataManager.SaveTutorial.
        tutorial.currentStep = TutorialEnum.Finish;
        Save();
    }


    public bool IsFinished()
    {
        return tutorial.currentStep == TutorialEnum.Finish;
    }

    public void StepProgress()
    {
        int currentStepVal = (int)tutorial.currentStep;
        // Relies on consecutive enum values up to Finish. Advancing from Finish leaves the step at
        // Finish because of the Min clamp.
        tutorial.currentStep = (TutorialEnum)Mathf.Min(currentStepVal + 1, (int)TutorialEnum.Finish);
        if (tutorial.currentStep == TutorialEnum.Finish && Common.Managers.Manager.Contains<PlayerDataManager>())
        {
            Common.Managers.Manager.Get<PlayerDataManager>().SaveTutorial();
        }
        Save();
    }

    public void RunDialogForCurrentStep()
    {
        // Only DialogZoom has a dialog by default, so every other step does nothing here.
        if (tutorialDialogs.ContainsKey(tutorial.currentStep))
        {
            Debug.LogFormat("Runing dialog for: {0}", tutorialDialogs[tutorial.currentStep]);
            Dialogue.StartDialogue(tutorialDialogs[tutorial.currentStep]);
        }
    }

    public void ScaleObject(GameObject gameObject, Vector3 scale, Vector3 frequency)
    {
        // Each call adds another LinearAnimatior component to the object.
        LinearAnimatior animatior = gameObject.AddComponent<LinearAnimatior>();
        animatior.SetScaleAnimation(scale, frequency);
    }

}

/*
 * Drives the in-game status bar. Init sets the level title and labels, follows the session's
 * remaining moves to update the counter and its bump animation, and adds one counter per goal
 * target under goalPanel. Those counters are kept in createdTargets so the next Init destroys them
 * first. EnableBooster swaps the goal and moves area for a booster's name, icon and description,
 * and PanelShow plays the panel's show or hide animation.
 */
using System;
using System.Collections.Generic;
using Common.Managers;
using TMPro;
using UniRx;
using UnityEngine;
using UnityEngine.UI;

public class MinigameStatusPanel : MonoBehaviour {

    public MultipleText levelName;
    public TextMeshProUGUI movesTxt;
    public TextMeshProUGUI goalTxt;
    public TextMeshProUGUI movesCount;
    public List<ILevelGoal> goalsData;
    public Animator panelAnimator;
    public Animator moveAnimator;
    public Transform goalPanel;
    public Image topHidder;

    public TextMeshProUGUI boosterName;
    public GameObject boosterDescription;
    public Image boosterIcon;
    public List<GameObject> createdTargets;

    /// <summary>
    /// Without a current session only the texts are set; no counters or move tracking are created.
    /// </summary>
    public void Init(int levelNumber) {
        DestroyPrevious();
        createdTargets = new List<GameObject>();

        levelName.SetText(string.Format(Manager.Get<TranslationsManager>().GetText("minigame.level", "LEVEL {0}"), levelNumber));
        movesTxt.SetText(Manager.Get<TranslationsManager>().GetText("minigame.move", "Move"));
        goalTxt.SetText(Manager.Get<TranslationsManager>().GetText("minigame.goal", "Goal"));

        if (SessionInfo.current != null) {
            SessionInfo.current.movesEvent.Subscribe(i => {
                movesCount.SetText(i.ToString());
                // Below 20% of the design's starting moves the important bump plays, e.g. with 30
                // moves the values 5 and under qualify while 6 gives the normal bump.
                if(i < SessionInfo.current.design.movesCount*0.2f)
                {
                    moveAnimator.SetBool("bounce", true);
                    //move count is getting to critical level
                    moveAnimator.SetTrigger("BumpImportant");
                }
                else
                {
                    moveAnimator.SetBool("bounce", false);
                    moveAnimator.SetTrigger("Bump");
                }
                    
            }).AddTo(gameObject);

            List<ILevelGoal> goals = SessionInfo.current.GetGoals();
            foreach (var goal in goals) {
                List<TargetCounter> counters = goal.GetCurrentCounters(SessionInfo.current);
                foreach(var counter in counters)
                {
                    counter.transform.SetParent(goalPanel);
                    counter.transform.localScale = Vector3.one;
                    counter.transform.localPosition = Vector3.zero;
                    // For every counter the goal is hooked to it, the goal's counters are
                    // refreshed and then the value is shown, in that order.
                    goal.SubscribeToUpdate(counter);
                    goal.ForceUpdateCounters();
                    goal.ShowValue(counter);

                    createdTargets.Add(counter.gameObject);
                }
            }                
        }
    }

    private void BoosterReminder(int move)
    {
      
    }


    private void DestroyPrevious() {
        if (createdTargets != null)
        {
            // Destroyed objects stay in the list until Init replaces it.
            createdTargets.ForEach(goal => Destroy(goal));
        }
    }

    public void EnableBooster(bool enable, string booster = "")
    {
        goalTxt.gameObject.SetActive(!enable);
        goalPanel.gameObject.SetActive(!enable);
        movesTxt.transform.parent.gameObject.SetActive(!enable);
        boosterName.gameObject.SetActive(enable);
        boosterDescription.gameObject.SetActive(enable);

        if(enable)
        {
            // The title is wrapped in a TextMeshPro color tag; booster is a name key and only
            // matters when enable is true.
            boosterName.SetText($"<#FF70AD> {Manager.Get<BoosterManager>().GetBoosterTitle(booster)} </color>");
            var descriptionText = boosterDescription.GetComponentInChildren<TextMeshProUGUI>();
            descriptionText.SetText(Manager.Get<BoosterManager>().GetBoosterDescription(booster));

            boosterIcon.sprite = Manager.Get<BoosterManager>().GetBoosterIcon(booster);
        }
    }

    public void PanelShow(bool show) {
        panelAnimator.SetTrigger(show ? "Show" : "Hide");
    }
}

/*
 * StartDialogue loads a list of actions from an XML text resource, emits a dialogue prefab and
 * runs the actions one after another as coroutines between Show and Hide animations. Static state
 * tracks the current dialogue and whether one is active, which CanUseBooster reads, and saving is
 * disabled while a dialogue runs. Every action is told when the dialogue is created, starts and
 * completes, and before and after each action runs. OnKill repeats the cleanup for a dialogue
 * removed before it finishes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;
using Yurowm.GameCore;
using UniRx;
using UnityEngine.Events;
using UnityEngine.UI;

[RequireComponent(typeof(ContentAnimator))]
public class Dialogue : ILiveContent, IAnimated
{

    private ContentAnimator animator;
    private List<ActionInfo> actions;
    internal Canvas canvas;

    public Image gradientTop, gradientBottom;
    public bool startGradient;
    public bool allowBoosterUse;

    static Dialogue currentDialogue = null;

    #region Static methods
    public static bool isDialogActive = false;

    public static Action onDialogStarted;
    public static Action onDialogFinish;

    /// <summary>
    /// Returns true when no dialogue has been started yet; otherwise true only while none is
    /// active.
    /// </summary>
    public static bool CanUseBooster()
    {
        if (currentDialogue == null)
            return true;
        return !isDialogActive;
    }

    public static void StartDialogue(string name)
    {
        // The emitted instance becomes currentDialogue before InitDialogue, so from then on
        // CanUseBooster consults isDialogActive.
        currentDialogue = Content.Emit(Common.Managers.Manager.Get<DialogueManager>().dialoguePrefab.GetComponent<Dialogue>());
        currentDialogue.InitDialogue(name, GameCamera.camera);
        currentDialogue.Show();
    }
    #endregion

    #region Constructors
    private void InitDialogue(string name, Camera camera)
    {
        actions = GetActionList(name);

        animator = GetComponent<ContentAnimator>();

        canvas = GetComponentInChildren<Canvas>();

        canvas.worldCamera = camera;
        canvas.gameObject.SetActive(false);

        actions.ForEach(x =>
        {
            x.dialogue = this;
            x.OnDialogueCreated();
        });
    }

    private void Show()
    {
        currentDialogue = this;
        StartCoroutine(Showing());
    }
    #endregion

    IEnumerator Showing()
    {
        if (onDialogStarted != null)
            onDialogStarted();
        isDialogActive = true;
        // Saving stays blocked from here until the Hide animation ends or the dialogue is killed.
        if (SessionInfo.current != null)
            SessionInfo.current.settings.allowsToSave = false;
        
        yield return animator.PlayAndWait("Show"); 
        
        actions.ForEach(x => { x.dialogue = this; });
        actions.ForEach(x => { x.OnDialogueStart(); });
        if (startGradient)
            ActionGradient.Show(this);
        foreach (ActionInfo info in actions)
        {
           // Every action, not only the running one, is notified before and after each action's
           // Logic, which runs to completion before the next action starts.
           actions.ForEach(x => { x.OnActionStart(info); }); 
           yield return StartCoroutine(info.Logic());        
           actions.ForEach(x => { x.OnActionComplete(info); });
        }
        actions.ForEach(x => { x.OnDialogueComplete(); });
        // Clearing the list keeps OnKill from completing the actions a second time.
        actions = null;

        yield return animator.PlayAndWait("Hide");
        if (SessionInfo.current != null)
            SessionInfo.current.settings.allowsToSave = true;
        if (onDialogFinish != null)
        {
            onDialogFinish();
            isDialogActive = false;
        }
        // Cleared after the Hide animation, so a later OnKill skips its restore block.
        isDialogActive = false;


        Kill();
    }

    public IEnumerator GetAnimationNames()
    {
        yield return "Show";
        yield return "Hide";
    }

    public override void OnKill()
    {
        base.OnKill();
        if (actions != null)
            actions.ForEach(x => { x.OnDialogueComplete(); });
        // Killed before the Hide animation ended: saving, the finish callback and the flag are
        // restored here, as Showing would have done.
        if (isDialogActive)
        {
            if (SessionInfo.current != null)
                SessionInfo.current.settings.allowsToSave = true;
            if (onDialogFinish != null)
                onDialogFinish();
            isDialogActive = false;
        }
    }

    #region Static methods
    public static List<ActionInfo> GetActionList(string name)
    {
        var dialogueFile = Resources.Load("Dialogues/" + name) as TextAsset;
        // A missing resource yields an empty list, so the dialogue only plays Show and Hide.
        if (dialogueFile == null)
            return new List<ActionInfo>();
        
        return CreateActionList(dialogueFile.text);
    }

    public static List<ActionInfo> CreateActionList(string text)
    {
        var actions = new List<ActionInfo>();
   
        var root = XDocument.Parse(text).Root;

        foreach (var action in root.Elements())
        {
            // Each child element of the root becomes one action; elements for which Parse returns
            // null are dropped.
            var ai = ActionInfo.Parse(action);
            if (ai != null)
                actions.Add(ai);
        }

        return actions;
    }

    #endregion
}

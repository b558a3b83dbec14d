/*
 * Three dialogue actions, each run as a coroutine. One waits until the state machine's current
 * state is a Minigame and asks it to highlight a named booster. One waits for that Minigame's
 * booster click event, and one waits for the booster assistant's finish event. The two waiting
 * actions set a public flag from a UniRx subscription, poll it every 0.1 seconds and dispose the
 * subscription once it is set. Only the highlight action stores data in XML, as a boosterName
 * attribute.
 */
using System;
using System.Collections;
using System.Xml.Linq;
using Common.Managers;
using States;
using UniRx;
using UnityEngine;

public class ActionHighlightBooster : ActionInfo
{
    public string boosterName;

    public override IEnumerator Logic()
    {
        // If the state is not a Minigame at first, the loop reassigns and then waits, so one 0.1
        // second delay still passes after the attempt that finds it.
        var state = Manager.Get<StateMachineManager>().currentState as Minigame;
        while (state == null)
        {
            state = Manager.Get<StateMachineManager>().currentState as Minigame;
            yield return new WaitForSeconds(0.1f);
        }

        state.HighlightBooster(boosterName);
    } 

    public override string GetDetails()
    {
        return "Highlight booster " + boosterName;
    }

    public override void Deserialize(XElement xml)
    {
        // A missing attribute leaves boosterName at its current value.
        var attribute = xml.Attribute("boosterName");
         if (attribute != null)
            boosterName = attribute.Value;
    }

    public override void Serialize(XElement xml)
    {
       xml.Add(new XAttribute("boosterName", boosterName));
    }
}

public class ActionWaitForBoosterActivation : ActionInfo
{
    public bool boosterClicked;

    public override IEnumerator Logic()
    {
        var state = Manager.Get<StateMachineManager>().currentState as Minigame;
        while (state == null)
        {
            // Unlike the highlight action, this polls once per frame until a Minigame is current.
            yield return null;
            state = Manager.Get<StateMachineManager>().currentState as Minigame;
        }

        var subscription = state.boosterClickEvent.Subscribe(b => {   boosterClicked = true; });
        while (!boosterClicked)
            yield return new WaitForSeconds(0.1f);
        subscription.Dispose();
    }

    public override string GetDetails()
    {
        return "wait for booster activation";
    }

    public override void Deserialize(XElement xml)
    {
    
    }

    public override void Serialize(XElement xml)
    {
   
    }
}

public class ActionWaitForBoosterUseFinish : ActionInfo
{
    public bool boosterFinished;

    public override IEnumerator Logic()
    {
        var subscription = Yurowm.GameCore.MonoBehaviourAssistant<BoosterAssistant>.main.onBoosterFinishEvent.Subscribe(b => {   boosterFinished = true; });
        while (!boosterFinished)
            yield return new WaitForSeconds(0.1f);
        subscription.Dispose();
    }

    public override string GetDetails()
    {
        return "wait for booster finish";
    }

    public override void Deserialize(XElement xml)
    {
      
    }

    public override void Serialize(XElement xml)
    {

    }
}

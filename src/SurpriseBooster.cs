/*
 * Acts as a single-use booster that, on initialization, emits one randomly chosen valid booster
 * from its list as a child, then hands its first message and its run coroutine over to that
 * booster.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Yurowm.GameCore;

class SurpriseBooster : ISingleUseBooster {
    
    [ContentSelector]
    public List<ISingleUseBooster> boostersInside = new List<ISingleUseBooster>();

    IBooster logic;

    public override void Initialize() {
        base.Initialize();
        
        logic = Content.Emit<ISingleUseBooster>(boostersInside.Where(BoosterPanel.Validate).GetRandom());
        logic.transform.SetParent(transform);
        logic.transform.Reset();
    }

    public override void OnKill() {
        // The inner booster was emitted for this one, so it is killed along with it.
        if (logic) logic.Kill();
        
        base.OnKill();
    }

    public override string FirstMessage() {
        return logic.FirstMessage();
    }

    public override IEnumerator Run() {
        return logic.Logic();
    }
}

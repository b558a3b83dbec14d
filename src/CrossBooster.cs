/*
 * A rocket flies along a copy of a Bezier spline onto the selected slot. When it lands, strike
 * effects fly from that slot to every slot in its row or column and hit each target on arrival.
 * The flight animation's completion callback sets the exploded flag that Run polls each frame, so
 * the strikes wait for the landing. Afterwards the selected slot is hit, the rule's matchDate is
 * incremented, booster mode is cleared and play returns to gravity mode.
 */
using System;
using System.Linq;
using Common.Utils;
using UnityEngine;
using UniRx;
using BezierSolution;
using Yurowm.GameCore;

class CrossBooster : IMultipleUseBooster
{
    [ContentSelector] public RocketEffect rocketEffect;
    [ContentSelector] public StrikeEffect strikeEffect;

    public GameObject rocket;
    public BezierSpline spline;
    public GameObject target;

    private bool exploded;

    public float timeOfFly = 1.5f;

    public override string FirstMessage()
    {
        return MonoBehaviourAssistant<LocalizationAssistant>.main[FirstMessageLocalizedKey()];
    }

    private void CreateRocketAndSpline()
    {
        // The rocket starts far off-screen; the first animation frame moves it onto the spline.
        var rocketInstance = GameObject.Instantiate(rocket, new Vector3(-900, 0, 0), Quaternion.identity);
        var bezierS = GameObject.Instantiate(spline.gameObject).GetComponent<BezierSpline>();
        var targetInstance = GameObject.Instantiate(target);

        var length = bezierS.Count;

        // The spline ends on selectedSlot. Its start is shifted by (-3.5, 0.5) from the prefab's own start
        // point.
        bezierS[length - 1].position = selectedSlot.transform.position;
        bezierS[0].position = bezierS[0].position.Add(-3.5f, 0.5f, 0);

        targetInstance.transform.position = selectedSlot.transform.position;

        FloatAnimator.CreateNewAnimation(v =>
        {
            rocketInstance.transform.position = bezierS.GetPoint(v);

            var pos = bezierS.GetTangent(v);
            // Faces the rocket toward a point 0.1 further along the curve.
            rocketInstance.transform.LookAt(bezierS.GetPoint(v+0.1f));
        }, 0, 1, timeOfFly, () =>
        {
            // The rocket object outlives the flight by 1.6 seconds, while the spline copy and the
            // target marker are destroyed at once.
            Observable.Timer(TimeSpan.FromSeconds(1.6f))
                .Subscribe(l => {  DestroyUtil.DestroyIfNotNull(rocketInstance); });

            DestroyUtil.DestroyIfNotNull(bezierS.gameObject);
            DestroyUtil.DestroyIfNotNull(targetInstance);

            exploded = true;
            MonoBehaviourSingleton<PerlinShake>.get.ActivateShake(0.5f, 6, 0.45f);
        }, false, EaseType.InQuad);
    }

    public override System.Collections.IEnumerator Run()
    {
        // Reset so that a reused booster waits for its new flight.
        exploded = false;
        var color = selectedSlot.color;

        var possibleTargets = (Slot.allActive.Values.ToList());
        foreach (var interactive in Slot.GetInteractiveSlots())
        {
            possibleTargets.Add(interactive);
        }             
        // Keeps only slots sharing selectedSlot's column (x) or row (y). Distinct then drops slots listed
        // as both active and interactive. The set is fixed before the flight starts.
        possibleTargets.RemoveAll(x => x.position.x != selectedSlot.position.x && x.position.y != selectedSlot.position.y);
            possibleTargets = possibleTargets.Distinct().ToList();

        CreateRocketAndSpline();

        while (!exploded)
            yield return 0;

        foreach (var target in possibleTargets)
        {
            var effect = Content.Emit(strikeEffect);
            effect.transform.position = selectedSlot.transform.position;
            effect.Repaint(color);
            effect.SetTarget(target.transform);
            effect.Play();
            // Each target is hit only when its own strike effect reaches it.
            effect.onReach += target.HitAndScore;
        }
        selectedSlot.HitAndScore();

        SessionInfo.current.rule.matchDate++;

        MonoBehaviourAssistant<BoosterAssistant>.main.boosterMode = null;
        SessionInfo.current.rule.SetMode(PlayingMode.Gravity);
    }
}

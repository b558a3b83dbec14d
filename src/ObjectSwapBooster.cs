/*
 * A booster that swaps the chips of two chosen slots. Run calls TeleportChip on the selected and
 * target slots. TeleportChip stops if either chip is being destroyed. Otherwise it swaps slot
 * ownership at once, spawns a cat effect and trails, and animates both chips across with gravity
 * off. When the longer animation ends, gravity is restored and Run's callback bumps the rule's
 * matchDate and sets Gravity mode. Booster mode is then cleared.
 */
using UnityEngine;
using System.Collections;
using Yurowm.GameCore;
using UniRx;
using System;

internal class ObjectSwapBooster : ITwoTargetsBooster
{
    public GameObject moveTrail;
    public GameObject magicCat;
    public float duration;

    IChip sourceChip, targetChip;

    private void AddTrails(GameObject first, GameObject second)
    {
        // The spawn position is overwritten when the trail is parented and reset to local zero, so
        // the trail starts on the chip. EndEmitAndDestroy stops emission and destroys it with the
        // given timings.
        GameObject moveTrailInst = Instantiate(moveTrail, new Vector3(-600000.0f, 0, 0), Quaternion.identity, first.transform);
        moveTrailInst.transform.localScale = Vector3.one;
        moveTrailInst.transform.localPosition = Vector3.zero;
        UtilScript.EndEmitAndDestroy(moveTrailInst, 3.0f, 8.5f);

        moveTrailInst = Instantiate(moveTrail, new Vector3(-600000.0f, 0, 0), Quaternion.identity, second.transform);
        moveTrailInst.transform.localScale = Vector3.one;
        moveTrailInst.transform.localPosition = Vector3.zero;
        UtilScript.EndEmitAndDestroy(moveTrailInst, 3.0f, 8.5f);
    }

    public override IEnumerator Run()
    {
        yield return StartCoroutine(
            TeleportChip(selectedSlot, slotTarget, () =>
                {
                    SessionInfo.current.rule.matchDate++;
                    SessionInfo.current.rule.SetMode(PlayingMode.Gravity, false);
                })
        );
    }

    IEnumerator TeleportChip(Slot source, Slot target, Action onFinish)
    {
        bool sourceIsDestroying = source.chip is IDestroyable && (source.chip as IDestroyable).destroying;
        bool targetIsDestroying = target.chip is IDestroyable && (target.chip as IDestroyable).destroying;

        // If either chip is mid-destruction, clearing boosterMode cancels the booster. No swap
        // happens and onFinish never runs, so matchDate and mode stay unchanged.
        if (sourceIsDestroying || targetIsDestroying)
        {
            MonoBehaviourAssistant<BoosterAssistant>.main.boosterMode = null;
            yield break;
        }

        GameObject catInstance = Instantiate(magicCat);
        // The cat is placed at the viewport's bottom-right corner (x = 1, y = 0).
        Vector3 position = GameCamera.camera.ViewportToWorldPoint(new Vector3(1f, 0, 0));
        catInstance.transform.position = position;

        targetChip = target.chip;
        sourceChip = source.chip;

        // Both positions are offset by -1 on z while the chips fly. The end callback adds the 1
        // back.
        Vector3 targetPos = target.transform.position.Add(0, 0, -1), sourcePos = source.transform.position.Add(0, 0, -1);

        // Slot and chip references swap immediately, so board data is final before the visual
        // movement below.
        target.chip = sourceChip;
        sourceChip.slot = target;
        sourceChip.transform.position = targetPos;

        source.chip = targetChip;
        targetChip.slot = source;
        targetChip.transform.position = sourcePos;

        UtilScript.EndEmitAndDestroy(selectParticleInstance, 0, 1.5f);
        AddTrails(sourceChip.gameObject, targetChip.gameObject);  

        // Gravity stays off so the chips are not pulled while moving. It is re-enabled only in the
        // second animation's callback.
        sourceChip.gravityEnabled = false;
        targetChip.gravityEnabled = false;

        // This animation runs at 0.99 of duration, so its callback that finishes the cat fires
        // just before the other one. The cat is destroyed 2.5 s later, and AddTo ties the timer to
        // the cat's lifetime.
        FloatAnimator.CreateNewAnimation(fl =>
        {
            if(sourceChip != null)
                sourceChip.transform.position = Vector3.Lerp(sourcePos, targetPos, fl);
        }, 0, 1, duration * 0.99f, () =>
        {
            catInstance.GetComponent<Animator>().SetTrigger("finish");
            Observable.Timer(TimeSpan.FromSeconds(2.5f))
                .Subscribe(l => { DestroyUtil.DestroyIfNotNull(catInstance); })
                .AddTo(catInstance);
        }, false, Common.Utils.EaseType.InOutQuad);

        // Only the second animation's callback sets this flag. The loop below keeps Run waiting
        // until the whole swap is done.
        bool animationFinished = false;
            
        FloatAnimator.CreateNewAnimation(fl =>
        {
            if(targetChip != null)
                targetChip.transform.position = Vector3.Lerp(targetPos, sourcePos, fl);
        }, 0, 1, duration, () =>
        {
            sourceChip.gameObject.transform.position = targetPos.Add(0, 0, 1);
            targetChip.gameObject.transform.position = sourcePos.Add(0, 0, 1);

            sourceChip.gravityEnabled = true;
            targetChip.gravityEnabled = true;

            // onFinish runs before boosterMode is cleared.
            onFinish.Invoke();

            MonoBehaviourAssistant<BoosterAssistant>.main.boosterMode = null;

            animationFinished = true;
        }, false, Common.Utils.EaseType.InOutQuad);

        while (!animationFinished)
        {
            yield return null;
        }
    }
}

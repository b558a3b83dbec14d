/*
 * Move reaction at priority -50 that sinks chips standing on active water. For each water it plays
 * a drop sound and a wave, shrinks those chips to nothing and kills them. It then waits on the
 * first wave and asks for gravity.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using Yurowm.GameCore;

public class WaterReaction : Reaction {

    public override int GetPriority() {
        return -50;
    }

    public override ReactionType GetReactionType() {
        return ReactionType.Move;
    }

    public override IEnumerator React() {
        var ocean = ILiveContent.GetAll<Water>(x => x.isActiveContent && x.slot.GetCurrentContent() is IChip);
        if (ocean.Count == 0) yield break;
        IEffect _effect = null;
        foreach (var water in ocean) {
            water.sound.Play("Drop");
            if (water.waveEffect) {
                var wave = Content.Emit<IEffect>(water.waveEffect);
                if (wave) {
                    wave.transform.position = water.transform.position;
                    wave.Play();
                }
                if (!_effect)
                    _effect = wave;
            }
        }
        float playTime = 0.6f;
        var chips = ocean.Select(x => x.slot.chip).ToList();
        // t falls by deltaTime / 0.6 each frame, so the shrink lasts about 0.6 s; at 60 fps each
        // frame removes about 0.028.
        for (float t = 1f; t > 0f; t -= Time.deltaTime / playTime) {
            chips.ForEach(x => x.transform.localScale = Vector3.one * t);
            yield return 0;
        }
        ocean.ForEach(x => x.slot.chip.Kill());
        // Only the first emitted wave is awaited. If no wave was emitted, this stays null and the
        // wait is skipped.
        while (_effect)
            yield return 0;
        yield return ReactionResult.Gravity;
    }
}

/*
 * Drops a hammer onto the selected slot as a one-use booster. Run starts CreateParticle, waits 1.5
 * seconds, then returns control to regular mode, clears selectedSlot and the booster mode, and
 * switches the rule to gravity. CreateParticle chains timed steps: the hammer flies in, the strike
 * spawns a particle, shakes the screen and hits the slot, and then the hammer flies back and is
 * destroyed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UniRx;
using Yurowm.GameCore;

internal class GloveBooster : IMultipleUseBooster
{
	public GameObject clickParticle;

	private GameObject clickParticleInstance;

	public GameObject hammerToSpawn;

	private GameObject hammer;

	public override string FirstMessage()
	{
		return MonoBehaviourAssistant<LocalizationAssistant>.main[FirstMessageLocalizedKey()];
	}

	private void CreateParticle()
	{
		// With no selected slot nothing is spawned, but Run still waits and resets the mode.
		if (selectedSlot != null)
		{
			hammer = Instantiate<GameObject>(hammerToSpawn);
			// The hammer starts 10 units lower and 3 units lower on z than the slot, so the 0.4s
			// flight rises onto it.
			hammer.transform.position = selectedSlot.transform.position.Add(0f, -10f, -3f);
			Vector3 pos = hammer.transform.position;
			// Positions are captured by value because Run clears selectedSlot at 1.5s, while the return
			// flight only starts at about 1.55s.
			Vector3 targetPosition = selectedSlot.transform.position;
			FloatAnimator.CreateNewAnimation(delegate(float f)
			{
				hammer.transform.position = Vector3.Lerp(pos, targetPosition, f);
			}, 0f, 1f, 0.4f, delegate
			{
				hammer.GetComponent<Animator>().SetTrigger("play");
				// The strike lands about 0.4 + 0.65 = 1.05s after launch, before Run clears selectedSlot.
				Observable.Timer(TimeSpan.FromSeconds(0.65f)).Subscribe(delegate
				{
					clickParticleInstance = Instantiate<GameObject>(clickParticle);
					clickParticleInstance.transform.position = selectedSlot.transform.position;
					UtilScript.EndEmitAndDestroy(clickParticleInstance, 0.1f, 1.5f);
					MonoBehaviourSingleton<PerlinShake>.get.ActivateShake(0.25f, 16f, 0.45f);
					// A canceled booster still plays the particle and shake but skips the hit and
					// the matchDate increment.
					if (!IsCanceled())
					{
						selectedSlot.HitAndScore();
						SessionInfo.current.rule.matchDate++;
					}
					// The return flight takes 0.3s, so the hammer is destroyed at about 1.85s,
					// after Run has finished.
					Observable.Timer(TimeSpan.FromSeconds(0.5)).Subscribe(delegate
					{
						FloatAnimator.CreateNewAnimation(delegate(float ff)
						{
							hammer.transform.position = Vector3.Lerp(targetPosition, pos, ff);
						}, 0f, 1f, 0.3f, delegate
						{
							DestroyUtil.DestroyIfNotNull(hammer);
						});
					});
				});
			});
		}
	}

	public override IEnumerator Run()
	{
		List<Slot> targets = new List<Slot>();
		foreach (Slot interactiveSlot in Slot.GetInteractiveSlots())
		{
			if ((interactiveSlot.chip != null && interactiveSlot.chip.IsSelectable) || (interactiveSlot.block != null && interactiveSlot.block.IsSelectable))
			{
				targets.Add(interactiveSlot);
			}
		}
		CreateParticle();
		// The 1.5s wait lets the strike at about 1.05s read selectedSlot before it is cleared
		// below.
		yield return new WaitForSeconds(1.5f);
		ControlAssistant.main.ChangeMode(ControlAssistant.ControlMode.Regular);
		selectedSlot = null;
		MonoBehaviourAssistant<BoosterAssistant>.main.boosterMode = null;
		SessionInfo.current.rule.SetMode(PlayingMode.Gravity);
	}
}

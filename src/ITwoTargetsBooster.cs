/*
 * Lets the player pick two distinct slots. Logic collects interactive slots with a chip and no
 * block as targets and highlights them, waits for a first pick, and marks that pick with a
 * particle. It then swaps the click handler and waits for a second pick. Cancel ends either wait
 * early; input and highlights are then restored, and Run is called only if not canceled.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Yurowm.GameCore;

public abstract class ITwoTargetsBooster : IMultipleUseBooster {

    protected Slot slotTarget;
    private List<Slot> targets = new List<Slot>();
    public GameObject selectParticle;
    protected GameObject selectParticleInstance;

    public override void OnKill ()
    {
        base.OnKill ();

        UtilScript.EndEmitAndDestroy(selectParticleInstance, 0f, 1.5f);
    }

    private void CreateParticle () {
        selectParticleInstance = Instantiate(selectParticle);
        if (selectedSlot != null)
            selectParticleInstance.transform.position = selectedSlot.transform.position;
    }

    public override void Cancel() {
        base.Cancel();

        UtilScript.EndEmitAndDestroy(selectParticleInstance, 0f, 0f);
    }

    public override string FirstMessage() {
        return MonoBehaviourAssistant<LocalizationAssistant>.main[FirstMessageLocalizedKey()];
    }

    public override void Initialize ()
	{
		base.Initialize ();

		slotTarget = null;
	}

    void OnClickTarget (Slot slot) {
        // The second pick must be a listed target with a chip and no block, and cannot be the
        // first slot again.
        if (!slot.block && slot.chip && selectedSlot != slot && targets.Contains(slot))
            slotTarget = slot;
    }

    public override IEnumerator Logic ()
	{
		targets.Clear();
        foreach (var s in Slot.GetInteractiveSlots())
            if (!s.block && s.chip)
                targets.Add(s);

        targets.ForEach(x => x.Highlight());

        ControlAssistant.main.ChangeMode(ControlAssistant.ControlMode.Click);
        ControlAssistant.main.onClick += OnClick;

        // The inherited OnClick accepts any interactive slot, so clicks on blocked or empty slots
        // keep this loop going until a listed target is picked.
        while ((!selectedSlot || !targets.Contains(selectedSlot)) && !IsCanceled())
            yield return new WaitForSeconds(0.1f);

        if (selectedSlot != null)
            selectedSlot.Unlight();
        if (!IsCanceled())
            CreateParticle();

        ControlAssistant.main.onClick -= OnClick;
        // Click mode stays on and only the handler changes, so later clicks set slotTarget and
        // leave selectedSlot fixed.
        ControlAssistant.main.onClick += OnClickTarget;

        while ((!slotTarget || !targets.Contains(slotTarget)) && !IsCanceled())
            yield return new WaitForSeconds(0.1f);

        ControlAssistant.main.ChangeMode(ControlAssistant.ControlMode.Regular);
        ControlAssistant.main.onClick -= OnClickTarget;

        targets.ForEach(x => x.Unlight());

        if (!IsCanceled())
            yield return Run();
    }
}

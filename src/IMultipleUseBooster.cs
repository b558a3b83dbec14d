/*
 * Runs a booster that needs one slot picked by the player. Logic unlights interactive slots, turns
 * on click input and polls every 0.1 s until OnClick stores a slot or Cancel sets the flag. It
 * then restores regular input and calls Run unless canceled. Reuse needs Initialize first, which
 * clears both fields.
 */
using System.Collections;
using UnityEngine;

public abstract class IMultipleUseBooster : IBooster {

	protected Slot selectedSlot = null;
    private bool canceled = false;

    public override void Initialize ()
	{
		canceled = false;
		selectedSlot = null;
	}

	public virtual void Cancel() {
        canceled = true;
	}

    public bool IsCanceled() {
        return canceled;
    }
	
	public override IEnumerator Logic ()
	{
		Slot.GetInteractiveSlots().ForEach(x => x.Unlight());

        ControlAssistant.main.ChangeMode(ControlAssistant.ControlMode.Click);
        ControlAssistant.main.onClick += OnClick;

        while (!selectedSlot && !IsCanceled())
            yield return new WaitForSeconds(0.1f);

        // Click mode and handler are released before Run, so later clicks no longer change selectedSlot.
        ControlAssistant.main.ChangeMode(ControlAssistant.ControlMode.Regular);
        ControlAssistant.main.onClick -= OnClick;
        if (!IsCanceled())
            yield return StartCoroutine(Run());

    }

	protected void OnClick (Slot slot) {
		// Clicks on slots outside the interactive set are ignored.
		if (Slot.GetInteractiveSlots().Contains(slot))
			selectedSlot = slot;
    }


}

/*
 * Drives a 2D colour-lookup effect on the level camera from the active index of the FurnitureList
 * on the same object. Apply picks the matching texture from sourceLut, and a negative index turns
 * the effect off. Disable restores full effectiveness, turns the component off and resets
 * currentIndex to -1, so the next Apply that runs while loading takes the starting path again.
 */
using UnityEngine;
using Common.Managers;
using UnityStandardAssets.ImageEffects;

public class ChangeColorCorrection : FurnitureExtension {   

    public Texture2D[] sourceLut;

    private ColorCorrectionLut2D colorCorrection;

    /// <summary>
    /// -1 means no texture has been applied yet, or Disable has reset it.
    /// </summary>
    private int currentIndex = -1;

    public override void Apply(bool loading)
    {
        int index = GetComponent<FurnitureList>().activeIndex;
        if (index < 0)
        {
            Disable();
            return;
        }
            

        if (colorCorrection == null)
            colorCorrection = Manager.Get<LevelManager>().levelThings.levelCamera.GetComponent<ColorCorrectionLut2D>();
        if (colorCorrection == null)
            return;

        // First apply during loading: effectiveness starts at 0 and ChangeOverTime gets 2f instead
        // of -1f as its second argument. Later applies call ChangeOverTime only when the index has
        // changed.
        if (currentIndex < 0 && colorCorrection != null && loading)
        {
            colorCorrection.effectiveness = 0;
            colorCorrection.ChangeOverTime(-1f, 2f, sourceLut[index]);
        }
        else if (currentIndex != index)
        {
            colorCorrection.ChangeOverTime(-1f, -1f, sourceLut[index]);
        }
        colorCorrection.enabled = true;

        currentIndex = index;
    }

    protected override void Disable()
    {
        currentIndex = -1;
        if (colorCorrection != null)
        {
            colorCorrection.effectiveness = 1;
            colorCorrection.enabled = false;
        }
    }
}

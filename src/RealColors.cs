/*
 * Maps item colors to the colors they are shown in. Get returns white for any color that is not
 * physical or has no entry, because a failed lookup is caught.
 */
using System.Collections.Generic;
using UnityEngine;
using Yurowm.GameCore;

public static class RealColors {

    /// <summary>
    /// Channels are 0–255 values scaled to Unity's 0–1 range, e.g. 253 / 255 ≈ 0.99. Only Dust sets
    /// alpha.
    /// </summary>
    static Dictionary<ItemColor, Color> colors = new Dictionary<ItemColor, Color> {
        { ItemColor.Red, new Color (253 / 255f, 94 / 255f, 101 / 255f)},
        { ItemColor.Green, new Color (155 / 255f, 226 / 255f, 133 / 255f)},
        { ItemColor.Blue, new Color (133 / 255f, 219 / 255f, 222 / 255f)},
        { ItemColor.Yellow, new Color (1, 238 / 255f, 120 / 255f)},
        { ItemColor.Purple, new Color (1, 164 / 255f, 217 / 255f)},
        { ItemColor.Orange, new Color (252 / 255f, 164 / 255f, 84 / 255f)},
        { ItemColor.Dust, new Color(205 / 255f, 205 / 255f, 205 / 255f, 205 / 255f) }
    };

    public static Color Get(ItemColor color) {
        try {
            if (ItemColorUtils.IsPhysicalColor(color))
                return colors[color];
        } catch (System.Exception) {
            
        }
        return Color.white;
    }
}

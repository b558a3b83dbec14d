/*
 * A Sandwich variant with three layers that ignores graphic-version changes and can hold a chip.
 * On setup it restores its layer and sprite set from saved content info, and every layer change
 * plays the layer-down sound and animation before relayering.
 */
using UnityEngine;

public class Paint : Sandwich {
    public override void LateChangeGraphicVersion(int idx) {}

    public override void ChangeGraphicVersion() {}

    public override bool CanItContainChip() {
        return true;
    }

    private void Start() {
        SpriteRenderer sprite = GetComponentInChildren<SpriteRenderer>();
        Color newColor = sprite.color;
        newColor.a = 255f;
        sprite.color = newColor;
    }

    public override int GetLayerCount() {
        return 3;
    } 

    public override void OnChangeLayer(int layer) {
        sound.Play("LayerDown");
        animator.Play("LayerDown");
        
        ISlotContent.Relayer(this, layer);
    } 
    
    public override void OnSetupByContentInfo(Slot slot, SlotContent info) {
        layer = info["layer"].Int;
        graphicSet = info["sprite"].Int;
        // Restores the saved layer through the same path a hit uses, so the effects and relayering
        // are applied on load.
        OnChangeLayer(layer);
    }
}

/*
 * A board chip that loses a layer when a neighbouring chip is destroyed by a match. Initialize
 * subscribes to the project-wide slot-content-destroy event and OnKill unsubscribes. The handler
 * hits and scores this bulb's own slot. The layer picks a sprite from the array. Serialize writes
 * the graphic set and layer as XML attributes, Deserialize parses them into SlotContent, and
 * OnSetupByContentInfo reads them back.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Events;


public class LightBulb : IChip, IDestroyable, ILayered, INeedToBeSetup
{
    // Component
    public SpriteRenderer renderer;
    [SerializeField]
    public Sprite[] sprites;

    #region Override Methods
    public override void Initialize()
    {
        base.Initialize();

        Project.onSlotContentPrepareToDestroy.AddListener(OnContentDestroyed);
    }

    public override void OnKill()
    {
        base.OnKill();

        // Removing the listener stops the shared event from calling into a killed bulb.
        Project.onSlotContentPrepareToDestroy.RemoveListener(OnContentDestroyed);
    }
    #endregion

    #region ILayered
    public int destroyReward { get { return 3; } }

    public int maxLayers => 2;
    public int destroyLayerReward => 1;

    public int layer { get; set; }

    public void OnChangeLayer(int layer)
    {
        sound.Play("LayerDown");
        animator.Play("LayerDown");

        // Layer 1 shows sprites[0] and layer 2 shows sprites[1], so the layer must be at least 1.
        renderer.sprite = sprites[layer - 1];
        renderer.color = Color.white;
    }

    public int GetLayerCount()
    {        
        return 2;
    }

    public IEnumerator Destroying()
    {
        sound.Play("Destroying");

        // Play Animation
        yield return animator.PlayAndWait("Destroying");
    }
    #endregion

    #region Methods
    /// <summary>
    /// Event Handler.
    /// <br/> When this content destroyed, we need to reduce LightBulb's layer.  
    /// </summary>
    void OnContentDestroyed(ISlotContent content)
    {
        // We can only destroy light bulb by matching.
        if (content.context == null || content.context.reason != HitReason.Matching)
        {
            // Content destroyed without a context, or for any reason other than matching, leaves
            // the bulb untouched.
            return;
        }

        // we need make sure the removed chip is next to this slot.
        if (content is IChip && slot.position.FourSideDistanceTo(content.slot.position) <= 1)
        {
            // Only chips within distance 1 of this slot, by FourSideDistanceTo, hit it.
            slot.HitAndScore();
        }
    }
    #endregion

    #region Serialize
    public override void Serialize(System.Xml.Linq.XElement xContent)
    {
        xContent.Add(new System.Xml.Linq.XAttribute("sprite", graphicSet));
        xContent.Add(new System.Xml.Linq.XAttribute("layer", layer));
    }
    public override void Deserialize(System.Xml.Linq.XElement xContent, SlotContent slotContent)
    {
        slotContent["sprite"].Int = int.Parse(xContent.Attribute("sprite").Value);
        // Both attributes must be present and hold integers, or Value or int.Parse throws.
        slotContent["layer"].Int= int.Parse(xContent.Attribute("layer").Value);
    }
    #endregion

    #region INeedSetup
    public void OnSetupByContentInfo(Slot slot, SlotContent info)
    {
        graphicSet = info["sprite"].Int;
        layer = info["layer"].Int;

        // This sets the sprite for the restored layer, and it also plays the layer-down sound and
        // animation.
        OnChangeLayer(layer);
    }

    public void OnSetup(Slot info)
    {
        
    }
    #endregion

}

/*
 * A block that holds no chip and, when hit, spawns one configured kind of content onto a random
 * eligible slot, either directly or after a travelling effect reaches it. It listens for slot
 * content being destroyed, and a matched chip destroyed at four-side distance of at most 1 hits
 * this block. Setup reads the sprite, the spawn graphic set and three kind flags from slot content
 * info, which Deserialize fills from XML attributes and Serialize writes back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using Common.Managers;
using UnityEngine;
using UnityEngine.UI;
using Yurowm.GameCore;

public class SmallGenerator : IBlock, ISpawnObjects, INeedToBeSetup, IRockedChipTarget, IMatchValue {

	[ContentSelector]
	public NodeEffect nodeEffect;

	public Transform emitter;
	public SpriteRenderer renderer;
	[ContentSelector]
	public Bubble bubbleRef;
	[ContentSelector]
	public StoneChip stoneRef;
	[ContentSelector]
	public StoneChip origamiRef;

	private ISlotContent reference;

	public int spawnObjectsGraphicSet { get; set; }
	public bool bubble { get; set; }
	public bool stone { get; set; }
	public bool origami { get; set; }

	public override void Initialize () {
		base.Initialize ();
		// Subscribed here and removed in OnKill; without that removal the event would keep calling
		// into a killed block.
		Project.onSlotContentPrepareToDestroy.AddListener(OnContentDestroyed);
	}

	public override bool CanItContainChip () {
		return false;
	}
	public override void OnKill () {
		Project.onSlotContentPrepareToDestroy.RemoveListener(OnContentDestroyed);
	}

	void OnContentDestroyed (ISlotContent content) {
		// Only matched content counts; content destroyed for any other reason, or with no context,
		// is ignored before the distance check.
		if (content.context == null || content.context.reason != HitReason.Matching) return;
		if (content is IChip && slot.position.FourSideDistanceTo(content.slot.position) <= 1)
			slot.HitAndScore();
	}

	public override IEnumerator GetAnimationNames () {
		yield return "Hit";
	}

	public override IEnumerator GetSoundNames () {
		yield return "Hit";
	}

	public override int Hit (HitContext context) {
		animator.Play("Hit");
		sound.Play("Hit");
		// Spawning comes before base.Hit, so it runs on every hit whatever the base result is.
		SpawnReference();
		return base.Hit(context);
	}
	private void SpawnReference () {
		Debug.Log("Przed");
		if (!reference) return;
		Debug.Log("Jest");
		List<Slot> targetSlots = new List<Slot>(Slot.allActive.Values);
		// Chip or block content needs a slot with no block whose chip is default slot content; a
		// modifier needs a slot that has no modifier of the same runtime type and whose current
		// content, if any, is destroyable.
		if (reference is IChip || reference is IBlock) {
			targetSlots.RemoveAll(x => x.block || !x.chip || !(x.chip is IDefaultSlotContent));
		} else if (reference is ISlotModifier) {
			System.Type modifierType = reference.GetType();
			targetSlots.RemoveAll(x => x.CheckModifier(m => m.GetType() == modifierType) || (x.GetCurrentContent() && !(x.GetCurrentContent() is IDestroyable)));
		}
		Slot target = null;
        if (targetSlots.Count > 0){
            target = targetSlots.GetRandom();            
        }
        // With no eligible slot, the hit spawns nothing.
        if (target == null) return;
        Debug.Log(target.name);
        Debug.Log("Po");
		reference.graphicSetOverride = spawnObjectsGraphicSet;
		
		
		reference.transform.Reset();
        if (nodeEffect && emitter) {
            NodeEffect n = Content.Emit(nodeEffect);
            n.transform.SetParent(FieldAssistant.main.sceneFolder);
            n.transform.Reset();
            n.transform.position = emitter.transform.position;
            n.SetTarget(target.transform);
            // Content is added only when the effect arrives, so the slot chosen now receives it
            // after the travel.
            n.onReach = () => {
                FieldAssistant.main.Add(reference, target, ItemColor.Unknown);
            };
            n.Play();
        } else
            FieldAssistant.main.Add(reference, target, ItemColor.Unknown);
    }
    private void SetReference () {
		// Flags are checked in order bubble, stone, origami, so if several are set only the first
		// applies; with none set, reference keeps its previous value.
		if (bubble) {
			reference = bubbleRef;
			return;
		}
		if (stone) {
			reference = stoneRef;
			return;
		}
		if (origami) {
			reference = origamiRef;
			return;
		}
	}

	void LateChangeGraphicVersion () {
        renderer.sprite = Manager.Get<GraphicVersionManager>().GetGeneratorVersion(graphicSet);
    }

	public void OnSetupByContentInfo (Slot slot, SlotContent info) {
		graphicSet = info["sprite"].Int;
		spawnObjectsGraphicSet = info["spawnObjectsGraphicSet"].Int;
		bubble = info["bubble"].Bool;
		stone = info["stone"].Bool;
		origami = info["origami"].Bool;
		LateChangeGraphicVersion ();
        SetReference();
	}

	public override void Deserialize (XElement xContent, SlotContent slotContent) {
        // Each attribute must be present and parseable; a missing attribute or a bad value throws
        // rather than falling back to a default.
        slotContent["sprite"].Int = int.Parse(xContent.Attribute("sprite").Value);
        slotContent["spawnObjectsGraphicSet"].Int = int.Parse(xContent.Attribute("spawnObjectsGraphicSet").Value);
        slotContent["bubble"].Bool = bool.Parse(xContent.Attribute("bubble").Value);
        slotContent["stone"].Bool = bool.Parse(xContent.Attribute("stone").Value);
        slotContent["origami"].Bool = bool.Parse(xContent.Attribute("origami").Value);
    }

	public override void Serialize (XElement xContent) {
		xContent.Add(new XAttribute("sprite", graphicSet));
		xContent.Add(new XAttribute("spawnObjectsGraphicSet", spawnObjectsGraphicSet));
		xContent.Add(new XAttribute("bubble", bubble));
		xContent.Add(new XAttribute("stone", stone));
		xContent.Add(new XAttribute("origami", origami));
	}

    public void OnSetup(Slot slot) {
        
    }

    public int match {
        get {
            return 5;
        }
    }
}

// Stand-in for the match-three engine's slot contents (Yurowm.GameCore): chips, blocks, sandwiches, their interfaces, animator, sound and effects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Xml.Linq;
using UnityEngine;

public interface IDestroyable
{
    int destroyReward { get; }
    bool destroying { get; }
    IEnumerator Destroying();
}

public interface ILayered
{
    int layer { get; set; }
    int destroyLayerReward { get; }
    void OnChangeLayer(int layer);
}

public interface INeedToBeSetup
{
    void OnSetupByContentInfo(Slot slot, SlotContent info);
    void OnSetup(Slot slot);
}

public interface IGraphicVersion { }
public interface IRandom { }
public interface IAnimated { }

public interface ISpawnObjects { }
public interface IRockedChipTarget { }
public interface IMatchValue { }
public interface IDefaultSlotContent { }
public interface ISlotModifier { }

/// <summary>
/// Anything that stands on a slot. A hit takes a layer off layered contents, otherwise destroys the
/// content: listeners of Project.onSlotContentPrepareToDestroy hear of it, an IDestroyable plays its
/// Destroying, then the content is killed. A hit returns the score it earned.
/// </summary>
public abstract class ISlotContent : ILiveContent
{
    public Slot slot;
    public HitContext context;
    public int graphicSet;
    public int graphicSetOverride = -1;
    public bool IsSelectable = true;
    [SerializeField]
    protected ItemColor _color = ItemColor.Unknown;
    ContentAnimator _animator;

    public bool destroying { get; private set; }

    public ItemColor color
    {
        get { return _color; }
        set { _color = value; }
    }

    public ContentSound sound => ContentSound.main;

    public ContentAnimator animator
    {
        get
        {
            if (!_animator)
                _animator = GetComponent<ContentAnimator>();
            if (!_animator)
                _animator = gameObject.AddComponent<ContentAnimator>();
            return _animator;
        }
    }

    public static void Repaint(ISlotContent content, ItemColor color)
    {
        content.color = color;
    }

    /// <summary>
    /// Sets the drawing order of a layer's sprites; nothing is drawn here.
    /// </summary>
    public static void Relayer(ISlotContent content, int layer)
    {
    }

    public virtual void Serialize(XElement xContent)
    {
    }

    public virtual void Deserialize(XElement xContent, SlotContent slotContent)
    {
    }

    public virtual int Hit(HitContext context)
    {
        if (destroying)
            return 0;
        this.context = context;
        var layered = this as ILayered;
        if (layered != null && layered.layer > 1)
        {
            layered.layer--;
            layered.OnChangeLayer(layered.layer);
            return layered.destroyLayerReward;
        }
        // A block that isn't destroyable takes the hit and stays, as a generator does.
        if (this is IBlock && !(this is IDestroyable))
            return 0;
        destroying = true;
        Project.onSlotContentPrepareToDestroy.Invoke(this);
        StartCoroutine(DestroyRoutine());
        var destroyable = this as IDestroyable;
        return destroyable != null ? destroyable.destroyReward : 1;
    }

    IEnumerator DestroyRoutine()
    {
        var destroyable = this as IDestroyable;
        if (destroyable != null)
            yield return destroyable.Destroying();
        Kill();
    }

    /// <summary>
    /// Removes the content at once: no score, no Destroying.
    /// </summary>
    public void DestroyHard()
    {
        Kill();
    }

    public override void Kill()
    {
        foreach (var s in Slot.allActive.Values)
        {
            if (s.chip == this) s.chip = null;
            if (s.block == this) s.block = null;
            s.modifiers.Remove(this);
        }
        base.Kill();
    }
}

public abstract class IChip : ISlotContent
{
    public bool gravityEnabled = true;
}

/// <summary>
/// A block stands in a slot, with or without a chip in it (CanItContainChip).
/// </summary>
public abstract class IBlock : ISlotContent
{
    public virtual bool CanItContainChip()
    {
        return true;
    }

    public virtual IEnumerator GetAnimationNames()
    {
        yield break;
    }

    public virtual IEnumerator GetSoundNames()
    {
        yield break;
    }
}

/// <summary>
/// A block covering the slots of its Shape, counted from its own slot (2x2 unless overridden).
/// </summary>
public abstract class IBigBlock : IBlock
{
    public virtual IEnumerator<int2> Shape()
    {
        yield return new int2(0, 0);
        yield return new int2(1, 0);
        yield return new int2(0, 1);
        yield return new int2(1, 1);
    }

    public List<Slot> GetSlots()
    {
        var slots = new List<Slot>();
        var shape = Shape();
        while (shape.MoveNext())
        {
            Slot s;
            if (Slot.allActive.TryGetValue(slot.position + shape.Current, out s))
                slots.Add(s);
        }
        return slots;
    }
}

/// <summary>
/// A layered block whose layers show as child objects; a design gives its layer and sprite.
/// </summary>
public abstract class Sandwich : IBlock, ILayered, IDestroyable, INeedToBeSetup, IGraphicVersion
{
    public GameObject iconObject;
    public GameObject[] layerObjects;

    public int layer { get; set; }
    public int destroyLayerReward => 1;
    public int destroyReward => 1;

    public override bool CanItContainChip()
    {
        return false;
    }

    public virtual int GetLayerCount()
    {
        return 1;
    }

    public virtual void OnChangeLayer(int layer)
    {
    }

    public virtual void LateChangeGraphicVersion(int idx = -1)
    {
    }

    public virtual void ChangeGraphicVersion()
    {
    }

    public virtual void OnSetupByContentInfo(Slot slot, SlotContent info)
    {
    }

    public void OnSetup(Slot slot)
    {
    }

    public override void Deserialize(XElement xContent, SlotContent slotContent)
    {
        slotContent["layer"].Int = int.Parse(xContent.Attribute("layer").Value);
        slotContent["sprite"].Int = int.Parse(xContent.Attribute("sprite").Value);
    }

    public virtual IEnumerator Destroying()
    {
        yield break;
    }
}

public abstract class ColoredSandwich : Sandwich
{
}

public class SimpleChip : IChip, IDefaultSlotContent { }
public class Pearl : IChip { }
public class Broom : IChip { }
public class Bubble : IChip { }
public class StoneChip : IChip { }

public class IngredientFishChip : IChip
{
    public static int lastDestroyDate;
}

/// <summary>
/// A bomb's destruction hits the eight slots around it.
/// </summary>
public abstract class IBomb : IChip
{
    public override int Hit(HitContext context)
    {
        if (destroying)
            return 0;
        int score = base.Hit(context);
        if (destroying && slot)
            foreach (var near in slot.nearSlot)
                near.Value.HitAndScore(new HitContext(HitReason.Reaction));
        return score;
    }
}

public class SimpleBomb : IBomb { }
public class GrayBomb : IBomb { }

public class Water : ISlotContent
{
    public IEffect waveEffect;

    public bool isActiveContent => slot;
}

public abstract class IChipMix : MonoBehaviour
{
}

public class ContentSound
{
    internal static readonly ContentSound main = new ContentSound();

    public void Play(string clip)
    {
        AudioAssistant.Shot(clip);
    }
}

/// <summary>
/// Clips are not drawn: Play does nothing and PlayAndWait lasts 0.3 seconds.
/// </summary>
public class ContentAnimator : MonoBehaviour
{
    public void Play(string clip)
    {
    }

    public IEnumerator PlayAndWait(string clip)
    {
        yield return new WaitForSeconds(0.3f);
    }
}

/// <summary>
/// A one-shot effect: played, it flies to its target (if it has one) in `duration` seconds, calls
/// onReach and destroys itself.
/// </summary>
public class IEffect : MonoBehaviour
{
    public float duration = 0.5f;
    public Action onReach;
    Transform target;

    public void SetTarget(Transform target)
    {
        this.target = target;
    }

    public void Play()
    {
        StartCoroutine(Playing());
    }

    IEnumerator Playing()
    {
        Vector3 start = transform.position;
        for (float t = 0f; t < 1f; t += Time.deltaTime / duration)
        {
            if (target)
                transform.position = Vector3.Lerp(start, target.position, t);
            yield return null;
        }
        if (target)
            transform.position = target.position;
        if (onReach != null)
            onReach();
        Destroy(gameObject);
    }
}

public class NodeEffect : IEffect { }
public class RocketEffect : IEffect { }

public class CollectionEffect : IEffect
{
    public void SetItem(IChip item, ItemColor color)
    {
    }
}

public class StrikeEffect : IEffect
{
    public void Repaint(ItemColor color)
    {
    }
}

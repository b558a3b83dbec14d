// Stand-in for the match-three engine's FieldAssistant (Yurowm.GameCore): builds the board of a design, places contents, gravity and refill.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Yurowm.GameCore;

/// <summary>
/// Slots sit under sceneFolder (its own transform unless set) one unit apart, slot (x, y) at local (x, y).
/// </summary>
public class FieldAssistant : MonoBehaviourAssistant<FieldAssistant>
{
    public Transform sceneFolder;

    protected override void Awake()
    {
        base.Awake();
        if (!sceneFolder)
            sceneFolder = transform;
    }

    internal void CreateField(SessionInfo session)
    {
        Clear();
        var design = session.design;
        for (int x = 0; x < design.width; x++)
            for (int y = 0; y < design.height; y++)
            {
                var position = new int2(x, y);
                if (design.holes.Contains(position))
                    continue;
                var slot = new GameObject("Slot " + position).AddComponent<Slot>();
                slot.position = position;
                slot.transform.SetParent(sceneFolder);
                slot.transform.localPosition = new Vector3(x, y, 0f);
                Slot.allActive[position] = slot;
            }
        foreach (var settings in design.slots)
        {
            Slot slot;
            if (!Slot.allActive.TryGetValue(settings.position, out slot))
                continue;
            foreach (var info in settings.content)
            {
                var setup = Place(Content.Find(info.name), slot, info["color"].ItemColor) as INeedToBeSetup;
                if (setup != null)
                    setup.OnSetupByContentInfo(slot, info);
            }
        }
        var colors = session.colorMask.Values.ToList();
        var bag = ChipBag();
        foreach (var slot in Slot.allActive.Values.OrderBy(s => s.position.y).ThenBy(s => s.position.x).ToList())
            if (!slot.chip && slot.canHoldChip)
            {
                if (bag != null)
                {
                    bag.CreateChip(slot, Vector3.zero);
                    continue;
                }
                // No ready line of three: a colour equal to both left or both lower neighbours is skipped.
                var allowed = colors.Where(c => !(SameColor(slot, Side.Left, c) || SameColor(slot, Side.Bottom, c))).ToList();
                Place(Content.GetPrefab<SimpleChip>(), slot, (allowed.Count > 0 ? allowed : colors).GetRandom());
            }
    }

    /// <summary>
    /// The game's ChipBag while ChipBag.active: it makes the new chips of the fill and the refill.
    /// </summary>
    static dynamic ChipBag()
    {
        return (bool)GameCoreTypes.Named("ChipBag").GetField("active").GetValue(null) ? GameCoreTypes.Singleton("ChipBag") : null;
    }

    static bool SameColor(Slot slot, Side side, ItemColor color)
    {
        var first = slot[side];
        var second = first ? first[side] : null;
        return second && first.chip && second.chip && first.chip.color == color && second.chip.color == color;
    }

    internal void Clear()
    {
        ILiveContent.GetAll<ISlotContent>().ForEach(c => c.Kill());
        foreach (var slot in Slot.allActive.Values)
            Destroy(slot.gameObject);
        Slot.allActive.Clear();
    }

    /// <summary>
    /// A copy of the prefab on the slot: a chip replaces the slot's chip, a block its block (on every
    /// slot of a big block), anything else is a modifier. An INeedToBeSetup is set up for the slot.
    /// </summary>
    public ISlotContent Add(ISlotContent prefab, Slot slot, ItemColor color = ItemColor.Unknown)
    {
        var content = Place(prefab, slot, color);
        // A bomb with no colour on a slot that holds chips gets one, as the refill gives new chips;
        // pearls, stones and bubbles stay uncoloured.
        if (content is IBomb && content.color == ItemColor.Unknown && slot.canHoldChip)
            content.color = SessionInfo.current.colorMask.Values.GetRandom();
        var setup = content as INeedToBeSetup;
        if (setup != null)
            setup.OnSetup(slot);
        return content;
    }

    /// <summary>
    /// A new chip on the slot, shown at the slot's position plus offset until gravity moves it.
    /// </summary>
    public IChip CreateNewContent(IChip prefab, Slot slot, Vector3 offset, ItemColor color)
    {
        var chip = (IChip)Place(prefab, slot, color);
        chip.transform.position += offset;
        return chip;
    }

    ISlotContent Place(ISlotContent prefab, Slot slot, ItemColor color)
    {
        var content = Content.Emit(prefab);
        if (content.graphicSetOverride >= 0)
            content.graphicSet = content.graphicSetOverride;
        if (color != ItemColor.Unknown)
            content.color = color;
        content.slot = slot;
        content.transform.SetParent(sceneFolder);
        content.transform.position = slot.transform.position;
        if (content is IChip)
        {
            if (slot.chip)
                slot.chip.DestroyHard();
            slot.chip = (IChip)content;
        }
        else if (content is IBlock)
        {
            var block = (IBlock)content;
            var big = content as IBigBlock;
            foreach (var s in big ? big.GetSlots() : new List<Slot> { slot })
            {
                if (s.block)
                    s.block.DestroyHard();
                if (s.chip && !block.CanItContainChip())
                    s.chip.DestroyHard();
                s.block = block;
            }
        }
        else
            slot.modifiers.Add(content);
        return content;
    }

    /// <summary>
    /// One step of gravity: in each column chips drop into the empty slots below them (not past a block
    /// that holds no chip, nor a chip that doesn't fall) and the empty slots left at the top get new
    /// chips (from the game's ChipBag while it is active). Tells whether anything changed.
    /// </summary>
    internal bool Fall(SessionInfo session)
    {
        bool changed = false;
        var colors = session.colorMask.Values.ToList();
        foreach (var column in Slot.allActive.Values.GroupBy(s => s.position.x).ToList())
        {
            var empty = new Queue<Slot>();
            foreach (var slot in column.OrderBy(s => s.position.y))
            {
                var chip = slot.chip;
                if (!slot.canHoldChip || chip && (!chip.gravityEnabled || chip.destroying))
                    empty.Clear();
                else if (!chip)
                    empty.Enqueue(slot);
                else if (empty.Count > 0)
                {
                    var target = empty.Dequeue();
                    target.chip = chip;
                    chip.slot = target;
                    slot.chip = null;
                    empty.Enqueue(slot);
                    changed = true;
                }
            }
            var bag = empty.Count > 0 ? ChipBag() : null;
            foreach (var slot in empty)
                if (bag != null)
                    bag.CreateChip(slot, Vector3.zero);
                else
                    Place(Content.GetPrefab<SimpleChip>(), slot, colors.GetRandom());
            changed |= empty.Count > 0;
        }
        foreach (var slot in Slot.allActive.Values)
            if (slot.chip && slot.chip.gravityEnabled)
                slot.chip.transform.position = slot.transform.position;
        return changed;
    }
}

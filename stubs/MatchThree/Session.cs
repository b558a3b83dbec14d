// Stand-in for the match-three engine's session and rules (Yurowm.GameCore): moves, goals, reactions, the swap and click rules with their events, AI players.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UniRx;
using UnityEngine;
using Yurowm.GameCore;

/// <summary>
/// One play of a level design. Moves left are the design's real number of moves less the burned ones;
/// AddMove gives one back. Reactions are every concrete Reaction of the game, plus those added.
/// </summary>
public class SessionInfo
{
    public static SessionInfo current;
    internal static SessionInfo running;

    public LevelDesign design;
    public LevelRule rule;
    public SessionSettings settings = new SessionSettings();
    public Dictionary<ItemColor, ItemColor> colorMask = new Dictionary<ItemColor, ItemColor>();
    public int burnedMoves;
    // The moves made in this play: AddMove gives moves back but takes none off this count.
    internal int movesMade;
    public int score;
    // Moves left, given to each subscriber at once and on every change.
    public readonly BehaviorSubject<int> movesEvent = new BehaviorSubject<int>(0);
    readonly List<ILevelGoal> goals = new List<ILevelGoal>();
    internal readonly List<Reaction> reactions = GameCoreTypes.Create<Reaction>();

    public SessionInfo(LevelDesign design)
    {
        this.design = design;
        LevelDesign.selected = design;
        for (int i = 0; i < design.colorCount; i++)
            colorMask[(ItemColor)i] = (ItemColor)i;
        foreach (var info in design.goals)
        {
            var goal = Content.Emit(info.prefab);
            goal.Setup(info);
            goals.Add(goal);
        }
        rule = (LevelRule)new GameObject("Rule").AddComponent(design.rule);
        rule.session = this;
    }

    public int movesLeft => design.GetRealNumberOfMoves() - burnedMoves;

    public void AddMove()
    {
        burnedMoves--;
        movesEvent.OnNext(movesLeft);
    }

    internal void BurnMove()
    {
        burnedMoves++;
        movesMade++;
        movesEvent.OnNext(movesLeft);
    }

    public void AddReaction(Reaction reaction)
    {
        reactions.Add(reaction);
    }

    public List<ILevelGoal> GetGoals()
    {
        return goals;
    }

    /// <summary>
    /// Stops the rule and clears the board; the session stays readable.
    /// </summary>
    internal void End()
    {
        if (running == this)
            running = null;
        if (rule)
        {
            rule.StopAllCoroutines();
            UnityEngine.Object.Destroy(rule.gameObject);
        }
        goals.ForEach(g => { if (g) g.Kill(); });
        if (FieldAssistant.main)
            FieldAssistant.main.Clear();
    }

    public class SessionSettings
    {
        public bool allowsToSave = true;
    }
}

public enum PlayingMode { Gravity, Wait, Shuffle }
public enum ReactionType { Match, Move }
public enum ReactionResult { Gravity, GravityAndRepeate }

/// <summary>
/// Runs after the board settles: Match reactions after a match, Move reactions after a move. A
/// ReactionResult yielded from React lets the board settle again; GravityAndRepeate runs it once more.
/// </summary>
public abstract class Reaction
{
    public abstract int GetPriority();
    public abstract ReactionType GetReactionType();
    public abstract IEnumerator React();
}

public struct IntRange
{
    public int min, max;

    public IntRange(int min, int max)
    {
        this.min = min;
        this.max = max;
    }

    public static implicit operator IntRange(int value)
    {
        return new IntRange(value, value);
    }

    internal int Next()
    {
        return UnityEngine.Random.Range(min, max + 1);
    }
}

/// <summary>
/// Puts chips of the given kinds in place of simple chips: AddChips at once, and as a reaction a
/// `count` of them every `period` moves.
/// </summary>
public class ChipsProvider : Reaction
{
    readonly IntRange period, count;
    readonly IChip[] chips;
    int wait;

    public ChipsProvider(IntRange period, IntRange count, IChip[] chips)
    {
        this.period = period;
        this.count = count;
        this.chips = chips;
        wait = period.Next();
    }

    public override int GetPriority() { return 0; }
    public override ReactionType GetReactionType() { return ReactionType.Move; }

    public override IEnumerator React()
    {
        if (--wait > 0)
            yield break;
        wait = period.Next();
        yield return AddChips(count.Next());
    }

    public IEnumerator AddChips(int count)
    {
        var targets = Slot.allActive.Values.Where(s => !s.block && s.chip is IDefaultSlotContent && !s.chip.destroying).ToList();
        for (int i = 0; i < count && targets.Count > 0; i++)
        {
            var slot = targets.GetAndRemoveRandomItem();
            slot.chip.DestroyHard();
            FieldAssistant.main.Add(chips[UnityEngine.Random.Range(0, chips.Length)], slot);
            yield return new WaitForSeconds(0.1f);
        }
    }
}

public abstract class AIPlayer
{
    public abstract bool IsSuitableFor(SessionInfo session);
    public abstract IEnumerator Work(SessionInfo session);
}

public interface ILevelRuleExclusive
{
    bool IsCompatibleWith(LevelRule rule);
}

/// <summary>
/// Drives a session on the board. Events: noMovesEvent when the moves run out, onBonusEvent then
/// onSuccessEvent when every goal is complete (bonus only with moves left), onLoseEvent when no
/// shuffle gives a move.
/// </summary>
public abstract class LevelRule : MonoBehaviour
{
    public List<IBooster> passiveBoosters;
    public int matchDate;
    internal SessionInfo session;
    protected PlayingMode mode = PlayingMode.Wait;
    protected readonly Subject<Unit> noMoves = new Subject<Unit>(), success = new Subject<Unit>(),
        lose = new Subject<Unit>(), bonus = new Subject<Unit>();

    public IObservable<Unit> noMovesEvent => noMoves;
    public IObservable<Unit> onSuccessEvent => success;
    public IObservable<Unit> onLoseEvent => lose;
    public IObservable<Unit> onBonusEvent => bonus;

    public abstract void Run();

    public PlayingMode GetMode()
    {
        return mode;
    }

    /// <summary>
    /// The board loop takes the new mode on its next frame; `immediate` changes nothing here.
    /// </summary>
    public void SetMode(PlayingMode mode, bool immediate = true)
    {
        this.mode = mode;
    }

    public virtual void OnTouchRelease()
    {
    }
}

public abstract class MatchChainRule : LevelRule { }

/// <summary>
/// Tap a chip to hit it with the chips of its colour that touch it, three or more of them; a move is
/// burned.
/// </summary>
public class MatchClickRule : MatchThreeRule
{
    public void Click(Slot slot)
    {
        var group = Group(slot);
        if (mode != PlayingMode.Wait || session.movesLeft <= 0 || group.Count < 3)
            return;
        var context = new HitContext(HitReason.Matching);
        group.ForEach(s => s.HitAndScore(context));
        matchDate++;
        moved = matched = true;
        session.BurnMove();
        mode = PlayingMode.Gravity;
    }

    // The slot and the slots that touch it, one after another, with chips of its chip's colour.
    static List<Slot> Group(Slot slot)
    {
        var color = ColorOf(slot);
        var group = new List<Slot>();
        if (ItemColorUtils.IsPhysicalColor(color) && Swappable(slot))
            group.Add(slot);
        for (int i = 0; i < group.Count; i++)
            foreach (var side in new[] { Side.Top, Side.Bottom, Side.Right, Side.Left })
            {
                var next = group[i][side];
                if (next && !group.Contains(next) && ColorOf(next) == color && Swappable(next))
                    group.Add(next);
            }
        return group;
    }

    protected override bool HasMoves()
    {
        return Slot.allActive.Values.Any(s => Group(s).Count >= 3);
    }
}

/// <summary>
/// Swap two neighbouring chips to line up three or more of a colour.
/// </summary>
public class MatchThreeSwapRule : MatchThreeRule
{
    public class Move
    {
        public int2 from, to;
        public Solution solution;
    }

    public class Solution
    {
        public int potential;
        public List<ISlotContent> contents;
    }

    protected override bool HasMoves()
    {
        return FindMoves().Count > 0;
    }

    public List<Move> FindMoves()
    {
        var moves = new List<Move>();
        foreach (var a in Slot.allActive.Values.Where(Swappable).ToList())
            foreach (var line in lines)
            {
                Slot b;
                if (!Slot.allActive.TryGetValue(a.position + line, out b) || !Swappable(b))
                    continue;
                var matches = FindMatches(s => ColorOf(s == a ? b : s == b ? a : s));
                if (matches.Count == 0)
                    continue;
                moves.Add(new Move
                {
                    from = a.position,
                    to = b.position,
                    solution = new Solution
                    {
                        potential = matches.Count,
                        contents = matches.Select(s => (ISlotContent)(s == a ? b.chip : s == b ? a.chip : s.chip)).ToList()
                    }
                });
            }
        return moves;
    }

    static void Swap(Slot a, Slot b)
    {
        var chip = a.chip;
        a.chip = b.chip;
        b.chip = chip;
        a.chip.slot = a;
        b.chip.slot = b;
        a.chip.transform.position = a.transform.position;
        b.chip.transform.position = b.transform.position;
    }

    /// <summary>
    /// A player's swap: kept (one move burned) only if it makes a match, else undone.
    /// </summary>
    public IEnumerator SwapByPlayerRoutine(Slot a, Slot b)
    {
        if (mode != PlayingMode.Wait || session.movesLeft <= 0 || a.position.FourSideDistanceTo(b.position) != 1
            || !Swappable(a) || !Swappable(b))
            yield break;
        Swap(a, b);
        if (FindMatches().Count == 0)
        {
            Swap(a, b);
            yield break;
        }
        matchDate++;
        moved = true;
        session.BurnMove();
        mode = PlayingMode.Gravity;
    }
}

/// <summary>
/// The board under a rule's moves. Gravity: lines of three or more of a colour are hit, chips fall and
/// the board refills until nothing more happens, then reactions run. Wait: the player's turn. Shuffle:
/// colours are mixed until a move exists.
/// </summary>
public abstract class MatchThreeRule : LevelRule
{
    protected static readonly int2[] lines = { new int2(1, 0), new int2(0, 1) };
    protected bool moved, matched;
    readonly HashSet<ILevelGoal> completed = new HashSet<ILevelGoal>();

    protected abstract bool HasMoves();

    public override void Run()
    {
        if (SessionInfo.running != null && SessionInfo.running != session)
            SessionInfo.running.End();
        SessionInfo.running = session;
        StartCoroutine(Logic());
    }

    IEnumerator Logic()
    {
        session.movesEvent.OnNext(session.movesLeft);
        mode = PlayingMode.Gravity;
        // The board is made on the next frame: the AI test's start sets up the game's chip bag after Run.
        yield return null;
        FieldAssistant.main.CreateField(session);
        yield return Settle();
        if (passiveBoosters != null && BoosterAssistant.main)
            foreach (var booster in passiveBoosters)
                yield return BoosterAssistant.main.Run(booster);
        bool outOfMoves = false;
        while (true)
        {
            if (mode == PlayingMode.Gravity)
            {
                yield return Settle();
                var goals = session.GetGoals();
                // A goal that became complete is reported to the game's AI test with the moves made so far.
                foreach (var goal in goals.Where(g => g.IsComplete() && completed.Add(g)).ToList())
                    GameCoreTypes.Singleton("AISupervisor").OnGoalCompleted(goal.name, session.movesMade);
                if (goals.Count > 0 && goals.All(g => g.IsComplete()))
                {
                    if (session.movesLeft > 0)
                        bonus.OnNext(Unit.Default);
                    success.OnNext(Unit.Default);
                    yield break;
                }
                mode = HasMoves() ? PlayingMode.Wait : PlayingMode.Shuffle;
            }
            else if (mode == PlayingMode.Shuffle)
            {
                if (!Shuffle())
                {
                    lose.OnNext(Unit.Default);
                    yield break;
                }
                mode = PlayingMode.Gravity;
            }
            else
            {
                if (session.movesLeft <= 0 && !outOfMoves)
                    noMoves.OnNext(Unit.Default);
                outOfMoves = session.movesLeft <= 0;
                // Boosters hit and replace contents while the player's turn lasts; a slot they empty is
                // filled by gravity.
                if (FindMatches().Count > 0 || ILiveContent.GetAll<ISlotContent>(c => c.destroying).Count > 0
                    || FieldAssistant.main.Fall(session))
                    mode = PlayingMode.Gravity;
                yield return null;
            }
        }
    }

    IEnumerator Settle()
    {
        List<Reaction> pending = null;
        while (true)
        {
            while (ILiveContent.GetAll<ISlotContent>(c => c.destroying).Count > 0)
                yield return null;
            if (FieldAssistant.main.Fall(session))
            {
                yield return new WaitForSeconds(0.2f);
                continue;
            }
            var matches = FindMatches();
            if (matches.Count > 0)
            {
                matched = true;
                var context = new HitContext(HitReason.Matching);
                matches.ForEach(s => s.HitAndScore(context));
                yield return null;
                continue;
            }
            if (pending == null)
            {
                pending = session.reactions.Where(r => r.GetReactionType() == ReactionType.Match ? matched : moved)
                    .OrderByDescending(r => r.GetPriority()).ToList();
                moved = matched = false;
            }
            if (pending.Count == 0)
                yield break;
            ReactionResult? result = null;
            var reaction = pending[0].React();
            while (reaction.MoveNext())
            {
                if (reaction.Current is ReactionResult)
                    result = (ReactionResult)reaction.Current;
                else
                    yield return reaction.Current;
            }
            if (result != ReactionResult.GravityAndRepeate)
                pending.RemoveAt(0);
        }
    }

    protected static ItemColor ColorOf(Slot slot)
    {
        return slot.chip && !slot.chip.destroying && slot.canHoldChip ? slot.chip.color : ItemColor.Unknown;
    }

    protected static bool Swappable(Slot slot)
    {
        return slot.chip && slot.chip.gravityEnabled && !slot.chip.destroying && slot.canHoldChip;
    }

    /// <summary>
    /// Slots in lines of three or more of one colour; `color` can tell a hypothetical colour per slot.
    /// </summary>
    internal static List<Slot> FindMatches(Func<Slot, ItemColor> color = null)
    {
        color = color ?? ColorOf;
        var result = new HashSet<Slot>();
        foreach (var slot in Slot.allActive.Values)
        {
            var c = color(slot);
            if (!ItemColorUtils.IsPhysicalColor(c))
                continue;
            foreach (var line in lines)
            {
                Slot next;
                if (Slot.allActive.TryGetValue(slot.position - line, out next) && color(next) == c)
                    continue;
                var run = new List<Slot> { slot };
                while (Slot.allActive.TryGetValue(run[run.Count - 1].position + line, out next) && color(next) == c)
                    run.Add(next);
                if (run.Count >= 3)
                    result.UnionWith(run);
            }
        }
        return result.ToList();
    }

    bool Shuffle()
    {
        var chips = Slot.allActive.Values.Where(Swappable).Select(s => s.chip)
            .Where(c => ItemColorUtils.IsPhysicalColor(c.color)).ToList();
        for (int attempt = 0; attempt < 100; attempt++)
        {
            var colors = chips.Select(c => c.color).ToList();
            foreach (var chip in chips)
                chip.color = colors.GetAndRemoveRandomItem();
            // Under the click rule a line is itself a group: the gravity that follows clears it.
            if ((this is MatchClickRule || FindMatches().Count == 0) && HasMoves())
                return true;
        }
        return false;
    }
}

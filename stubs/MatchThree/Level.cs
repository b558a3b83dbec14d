// Stand-in for the match-three engine's level designs and goals (Yurowm.GameCore): XML design files, LevelAssistant, goals and their counters.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;
using UnityEngine.UI;
using Yurowm.GameCore;

/// <summary>
/// A level read from XML:
/// &lt;level name number width height colors moves [broomProb] [rule]&gt; (rule: the LevelRule played, by
/// class name, MatchThreeSwapRule unless given) with
/// &lt;hole x y/&gt; (a cell with no slot),
/// &lt;goal [prefab]&gt;&lt;target content [color] count/&gt;&lt;/goal&gt; (destroy `count` contents of that
/// prefab name, of that colour if given), and
/// &lt;content x y name [color] .../&gt; (a content on a slot; its prefab's Deserialize reads the rest).
/// Slots left without a chip get random chips of the first `colors` colours.
/// </summary>
public class LevelDesign
{
    public static LevelDesign selected;

    public string name;
    public int number, width, height, colorCount, movesCount;
    public float broomProb;
    public Type rule;
    public List<Goal> goals = new List<Goal>();
    public List<SlotSettings> slots = new List<SlotSettings>();
    public HashSet<int2> holes = new HashSet<int2>();
    float bonusMovesPercentage;

    public class Goal
    {
        public ILevelGoal prefab;
        public List<Target> targets = new List<Target>();
    }

    public class Target
    {
        public string content;
        public ItemColor color;
        public int count;
    }

    public int GetRealNumberOfMoves()
    {
        return movesCount + Mathf.RoundToInt(movesCount * bonusMovesPercentage / 100f);
    }

    public void SetBonusMovesPercentage(float percentage)
    {
        bonusMovesPercentage = percentage;
    }

    public static LevelDesign Parse(string xml)
    {
        var root = XDocument.Parse(xml).Root;
        var design = new LevelDesign
        {
            name = (string)root.Attribute("name"),
            number = (int)root.Attribute("number"),
            width = (int)root.Attribute("width"),
            height = (int)root.Attribute("height"),
            colorCount = (int)root.Attribute("colors"),
            movesCount = (int)root.Attribute("moves"),
            broomProb = (float?)root.Attribute("broomProb") ?? 0f,
            rule = GameCoreTypes.Named((string)root.Attribute("rule") ?? "MatchThreeSwapRule")
        };
        foreach (var x in root.Elements("hole"))
            design.holes.Add(Position(x));
        foreach (var x in root.Elements("goal"))
        {
            var prefabName = (string)x.Attribute("prefab");
            var goal = new Goal { prefab = Content.GetPrefab<ILevelGoal>(g => prefabName == null || g.name == prefabName) };
            foreach (var t in x.Elements("target"))
                goal.targets.Add(new Target { content = (string)t.Attribute("content"), color = Color(t), count = (int)t.Attribute("count") });
            design.goals.Add(goal);
        }
        foreach (var x in root.Elements("content"))
        {
            var position = Position(x);
            var settings = design.slots.Find(s => s.position.Equals(position));
            if (settings == null)
                design.slots.Add(settings = new SlotSettings { position = position });
            var info = new SlotContent { name = (string)x.Attribute("name") };
            info["color"].ItemColor = Color(x);
            Content.Find(info.name).Deserialize(x, info);
            settings.content.Add(info);
        }
        return design;
    }

    static int2 Position(XElement x)
    {
        return new int2((int)x.Attribute("x"), (int)x.Attribute("y"));
    }

    static ItemColor Color(XElement x)
    {
        var a = x.Attribute("color");
        return a == null ? ItemColor.Unknown : (ItemColor)Enum.Parse(typeof(ItemColor), a.Value);
    }
}

public class LevelAssistant : MonoBehaviourAssistant<LevelAssistant>
{
    public List<LevelDesign> designs = new List<LevelDesign>();
    static bool ai;

    /// <summary>
    /// Reads the design from the text asset `fileName` (e.g. "Levels/level1"), keeps it in `designs`
    /// and selects it.
    /// </summary>
    public LevelDesign LoadDesignFromResources(string fileName)
    {
        var design = LevelDesign.Parse(Resources.Load<TextAsset>(fileName).text);
        designs.RemoveAll(d => d.number == design.number);
        designs.Add(design);
        LevelDesign.selected = design;
        return design;
    }

    public LevelDesign GetDesign(int number)
    {
        return designs.Find(d => d.number == number);
    }

    /// <summary>
    /// The next TestLevel is played by the game's AI players.
    /// </summary>
    public static void RunAI()
    {
        ai = true;
    }

    public static void TestLevel(int number)
    {
        var design = main.GetDesign(number) ?? LevelDesign.selected;
        var session = SessionInfo.current = new SessionInfo(design);
        session.rule.Run();
        if (!ai)
            return;
        ai = false;
        foreach (var player in GameCoreTypes.Create<AIPlayer>())
            if (player.IsSuitableFor(session))
                session.rule.StartCoroutine(player.Work(session));
    }
}

public enum PreviewType { Current, Initial }

public interface IGoalExclusive
{
    bool IsCompatibleWithGoal(ILevelGoal goal);
}

/// <summary>
/// A goal of a session: destroy the targets of its design entry. Each target shows on a TargetCounter
/// (from Content's TargetCounter prefab) as the number still to destroy.
/// </summary>
public class ILevelGoal : ILiveContent
{
    LevelDesign.Goal info;
    int[] collected;
    readonly List<TargetCounter> counters = new List<TargetCounter>();

    internal void Setup(LevelDesign.Goal info)
    {
        this.info = info;
        collected = new int[info.targets.Count];
        Project.onSlotContentPrepareToDestroy.AddListener(OnContentDestroyed);
    }

    public override void OnKill()
    {
        Project.onSlotContentPrepareToDestroy.RemoveListener(OnContentDestroyed);
    }

    void OnContentDestroyed(ISlotContent content)
    {
        for (int i = 0; i < collected.Length; i++)
            if (Left(i) > 0 && Fits(info.targets[i], content))
            {
                collected[i]++;
                ForceUpdateCounters();
            }
    }

    static bool Fits(LevelDesign.Target target, ISlotContent content)
    {
        return content && content.name == target.content && (target.color == ItemColor.Unknown || content.color == target.color);
    }

    int Left(int i)
    {
        return Mathf.Max(0, info.targets[i].count - collected[i]);
    }

    public bool IsComplete()
    {
        return Enumerable.Range(0, collected.Length).All(i => Left(i) == 0);
    }

    /// <summary>
    /// How many unfinished targets the content of the slot counts for.
    /// </summary>
    public int GetAssess(Slot slot)
    {
        var content = slot.GetCurrentContent();
        return Enumerable.Range(0, collected.Length).Count(i => Left(i) > 0 && Fits(info.targets[i], content));
    }

    public List<TargetCounter> GetCurrentCounters(SessionInfo session)
    {
        return Counters(info, true);
    }

    /// <summary>
    /// Current: this session goal's counters. Initial: the design entry's full counts.
    /// </summary>
    public IEnumerable<TargetCounter> GetPreviewCounters(ILevelGoal goal, LevelDesign design, LevelDesign.Goal info, PreviewType type)
    {
        return type == PreviewType.Current ? goal.Counters(goal.info, true) : goal.Counters(info ?? goal.info, false);
    }

    List<TargetCounter> Counters(LevelDesign.Goal goal, bool current)
    {
        var list = new List<TargetCounter>();
        for (int i = 0; i < goal.targets.Count; i++)
        {
            var counter = Content.Emit(Content.GetPrefab<TargetCounter>());
            counter.index = i;
            int value = current ? Left(i) : goal.targets[i].count;
            counter.complete = value == 0;
            counter.ShowValue(value.ToString());
            list.Add(counter);
        }
        return list;
    }

    public void SubscribeToUpdate(TargetCounter counter)
    {
        counters.Add(counter);
    }

    public void ForceUpdateCounters()
    {
        counters.RemoveAll(c => !c);
        counters.ForEach(ShowValue);
    }

    public void ShowValue(TargetCounter counter)
    {
        int left = Left(counter.index);
        counter.complete = left == 0;
        counter.ShowValue(left.ToString());
    }

    public bool EqualContent(ILevelGoal goal)
    {
        return goal && goal.name == name;
    }
}

public class IngredientsFishGoal : ILevelGoal
{
}

public class TargetCounter : MonoBehaviour
{
    public Text counter;
    public bool complete;
    internal int index;

    public void ShowValue(string value)
    {
        if (counter)
            counter.text = value;
    }
}

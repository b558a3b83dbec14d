// Stand-in for the match-three engine's core (Yurowm.GameCore): assistant base, Content prefab registry, live contents, helpers and attributes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Yurowm.GameCore
{
    /// <summary>
    /// Base of the engine's singletons: the last awoken instance of T is `main`.
    /// </summary>
    public abstract class MonoBehaviourAssistant<T> : MonoBehaviour where T : MonoBehaviour
    {
        public static T main;

        protected virtual void Awake()
        {
            main = this as T;
        }
    }

    /// <summary>
    /// The prefabs the board is made of (chips, blocks, goals, counters, effects). The host registers
    /// prefab objects (e.g. from Resources.Load) with Register. A concrete type asked for with no
    /// registered prefab gets a blank template, kept under an inactive root.
    /// </summary>
    public static class Content
    {
        public static readonly List<GameObject> cItems = new List<GameObject>();
        static Transform root;

        static Transform Root
        {
            get
            {
                if (!root)
                {
                    var go = new GameObject("Content");
                    go.SetActive(false);
                    root = go.transform;
                }
                return root;
            }
        }

        public static void Register(GameObject prefab)
        {
            cItems.Add(prefab);
        }

        public static T GetPrefab<T>(Func<T, bool> filter = null) where T : Component
        {
            var prefab = GetPrefabList(filter).FirstOrDefault();
            if (prefab || typeof(T).IsAbstract || GetPrefabList<T>().Count > 0)
                return prefab;
            prefab = (T)Template(typeof(T));
            return filter == null || filter(prefab) ? prefab : null;
        }

        public static List<T> GetPrefabList<T>(Func<T, bool> filter = null) where T : Component
        {
            return cItems.Where(x => x).Select(x => x.GetComponent<T>()).Where(x => x && (filter == null || filter(x))).ToList();
        }

        /// <summary>
        /// A copy of the prefab named like it; live contents are registered and initialized.
        /// </summary>
        public static T Emit<T>(T prefab) where T : Component
        {
            T item = prefab ? UnityEngine.Object.Instantiate(prefab) : new GameObject(typeof(T).Name).AddComponent<T>();
            if (prefab)
                item.name = prefab.name;
            var live = item as ILiveContent;
            if (live)
                live.Live();
            return item;
        }

        /// <summary>
        /// The slot content prefab a level design names: a registered one, else a template of the type so named.
        /// </summary>
        internal static ISlotContent Find(string name)
        {
            return GetPrefab<ISlotContent>(x => x.name == name)
                ?? (ISlotContent)Template(GameCoreTypes.Concrete(typeof(ISlotContent)).First(t => t.Name == name));
        }

        static Component Template(Type type)
        {
            var go = new GameObject(type.Name);
            go.transform.SetParent(Root);
            cItems.Add(go);
            return go.AddComponent(type);
        }
    }

    public static class Utils
    {
        public static bool Contains<T>(this IEnumerable<T> source, Func<T, bool> predicate)
        {
            return source.Any(predicate);
        }
    }
}

/// <summary>
/// Board objects, boosters and dialogues that live until killed; all live ones can be listed.
/// </summary>
public abstract class ILiveContent : MonoBehaviour
{
    static readonly List<ILiveContent> all = new List<ILiveContent>();
    bool killed;

    public static List<T> GetAll<T>(Func<T, bool> filter = null) where T : ILiveContent
    {
        all.RemoveAll(x => !x);
        return all.OfType<T>().Where(x => filter == null || filter(x)).ToList();
    }

    internal void Live()
    {
        all.Add(this);
        Initialize();
    }

    public virtual void Initialize()
    {
    }

    public virtual void OnKill()
    {
    }

    public virtual void Kill()
    {
        if (killed)
            return;
        killed = true;
        all.Remove(this);
        OnKill();
        Destroy(gameObject);
    }
}

/// <summary>
/// Finds the game's subclasses of engine types (reactions, AI players, contents named in level designs)
/// and the game's singletons that the engine calls into (ChipBag, AISupervisor).
/// </summary>
static class GameCoreTypes
{
    static List<Type> types;

    internal static IEnumerable<Type> Concrete(Type baseType)
    {
        if (types == null)
            types = AppDomain.CurrentDomain.GetAssemblies().SelectMany(a =>
            {
                try { return a.GetTypes(); }
                catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
            }).ToList();
        return types.Where(t => baseType.IsAssignableFrom(t) && !t.IsAbstract && !t.ContainsGenericParameters);
    }

    internal static Type Named(string name)
    {
        return Concrete(typeof(object)).First(t => t.Name == name);
    }

    /// <summary>
    /// The instance of the game's singleton type so named (its static `get`).
    /// </summary>
    internal static dynamic Singleton(string name)
    {
        return Named(name).GetProperty("get", BindingFlags.Public | BindingFlags.Static | BindingFlags.FlattenHierarchy).GetValue(null);
    }

    internal static List<T> Create<T>()
    {
        return Concrete(typeof(T)).Where(t => t.GetConstructor(Type.EmptyTypes) != null)
            .Select(t => (T)Activator.CreateInstance(t)).ToList();
    }
}

public static class Project
{
    public static readonly ContentEvent onSlotContentPrepareToDestroy = new ContentEvent();

    public class ContentEvent
    {
        Action<ISlotContent> listeners;

        public void AddListener(Action<ISlotContent> listener) { listeners += listener; }
        public void RemoveListener(Action<ISlotContent> listener) { listeners -= listener; }
        internal void Invoke(ISlotContent content) { if (listeners != null) listeners(content); }
    }
}

public static class RandomWeights
{
    public static int GetWeightedRandom(List<float> weights)
    {
        float value = UnityEngine.Random.Range(0f, weights.Sum());
        for (int i = 0; i < weights.Count; i++)
        {
            value -= weights[i];
            if (value <= 0f)
                return i;
        }
        return weights.Count - 1;
    }
}

public static class GameCoreExtensions
{
    public static T GetMax<T>(this IEnumerable<T> source, Func<T, float> value)
    {
        return source.OrderByDescending(value).FirstOrDefault();
    }

    public static T GetRandom<T>(this IEnumerable<T> source)
    {
        var list = source.ToList();
        return list.Count == 0 ? default(T) : list[UnityEngine.Random.Range(0, list.Count)];
    }

    public static T GetAndRemoveRandomItem<T>(this List<T> list)
    {
        if (list.Count == 0)
            return default(T);
        int i = UnityEngine.Random.Range(0, list.Count);
        T item = list[i];
        list.RemoveAt(i);
        return item;
    }

    public static void Reset(this Transform transform)
    {
        transform.localPosition = Vector3.zero;
        transform.localRotation = Quaternion.identity;
        transform.localScale = Vector3.one;
    }

    public static bool IsStraight(this Side side)
    {
        return side == Side.Top || side == Side.Bottom || side == Side.Left || side == Side.Right;
    }
}

[AttributeUsage(AttributeTargets.Field)]
public class ContentSelectorAttribute : Attribute
{
    public ContentSelectorAttribute(Type type = null)
    {
    }
}

[AttributeUsage(AttributeTargets.Class)]
public class SlotTagRendererAttribute : Attribute
{
    public SlotTagRendererAttribute(char tag, ConsoleColor foreground, ConsoleColor background, int priority)
    {
    }
}

public abstract class IScriptingDefineSymbol
{
    public abstract string GetSybmol();
    public abstract string GetDescription();
    public abstract string GetBerryLink();
}

public class Pair<T>
{
    public readonly T a, b;

    public Pair(T a, T b)
    {
        this.a = a;
        this.b = b;
    }

    public static bool operator ==(Pair<T> x, Pair<T> y) { return Equals(x, y); }
    public static bool operator !=(Pair<T> x, Pair<T> y) { return !Equals(x, y); }

    public override bool Equals(object obj)
    {
        var other = obj as Pair<T>;
        return !ReferenceEquals(other, null) && Equals(a, other.a) && Equals(b, other.b);
    }

    public override int GetHashCode()
    {
        return (a == null ? 0 : a.GetHashCode()) * 31 + (b == null ? 0 : b.GetHashCode());
    }
}

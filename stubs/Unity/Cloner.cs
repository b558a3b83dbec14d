// Stand-in for Unity's object cloning (Unity engine): Instantiate copies a whole GameObject tree with its
// components, copying serialized fields and pointing references inside the tree at the clones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        internal static Object Instantiate(Object original, Transform parent, bool worldStays, Vector3? pos, Quaternion? rot)
        {
            if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                var copy = (Object)New(original.GetType());
                CopyFields(original, copy, null, 0);
                copy.name = original.name + "(Clone)";
                return copy;
            }
            var map = new Dictionary<Object, Object>();
            GameObject root = CloneTree(src, map);
            foreach (var kv in map.ToArray())
                if (kv.Key is Component c && !(c is Transform))
                {
                    CopyFields(c, kv.Value, map, 0);
                    if (c is Behaviour b) ((Behaviour)kv.Value).m_Enabled = b.m_Enabled;
                }
            root.name = src.name + "(Clone)";
            foreach (var go in map.Values.OfType<GameObject>()) go.m_Asset = false;
            Transform t = root.transform, st = src.transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            else Player.AddRoot(root);
            if (pos.HasValue)
            {
                t.position = pos.Value;
                t.rotation = rot.Value;
            }
            else if (parent == null || worldStays)
            {
                t.position = st.position;
                t.rotation = st.rotation;
            }
            Player.Refresh(root);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name, true) { m_Active = src.m_Active, tag = src.tag };
            map[src] = go;
            Transform s = src.transform;
            if (s is RectTransform sr)
            {
                go.transform.BecomeRect();
                var r = (RectTransform)go.transform;
                r.anchorMin = sr.anchorMin; r.anchorMax = sr.anchorMax; r.pivot = sr.pivot; r.sizeDelta = sr.sizeDelta;
            }
            Transform t = go.transform;
            t.m_LocalPosition = s.m_LocalPosition; t.m_LocalRotation = s.m_LocalRotation; t.m_LocalScale = s.m_LocalScale;
            map[s] = t;
            foreach (var c in src.m_Components.Skip(1).Where(c => !c.m_Destroyed))
            {
                var n = (Component)New(c.GetType());
                go.Attach(n);
                map[c] = n;
            }
            foreach (var child in s.m_Children)
            {
                var cc = CloneTree(child.m_GameObject, map).transform;
                cc.m_Parent = t;
                t.m_Children.Add(cc);
            }
            return go;
        }

        static object New(Type t)
        {
            try { return Activator.CreateInstance(t, true); }
            catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
        }

        static bool IsEngineBase(Type t) => t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
            || t == typeof(MonoBehaviour) || t == typeof(ScriptableObject) || t == typeof(Transform) || t == typeof(RectTransform);

        // Unity's rule: public and [SerializeField] fields of serializable types. The engine stand-ins keep
        // their values in plain private fields, so those are copied too when they hold simple values.
        static bool Copies(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsLiteral || f.IsDefined(typeof(NonSerializedAttribute))) return false;
            if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) return Serializable(f.FieldType);
            var ns = f.DeclaringType.Namespace ?? "";
            return f.DeclaringType.Assembly == typeof(Object).Assembly && !ns.StartsWith("UniRx") && Simple(f.FieldType);
        }

        static bool Simple(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string)
            || t.IsValueType && t.Namespace == "UnityEngine" || typeof(Object).IsAssignableFrom(t);

        internal static Type ElementType(Type t) => t.IsArray ? t.GetElementType()
            : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;

        static bool Serializable(Type t)
        {
            if (Simple(t)) return true;
            // A list of lists or an array of arrays counts as serializable here; Unity serializes
            // no nested containers and leaves such fields out of a clone.
            if (ElementType(t) is Type e) return Serializable(e);
            return !typeof(Delegate).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);
        }

        // What Unity's deserialization leaves in a loaded object's unset serialized fields: "" for a string, an
        // empty array or list, a new instance of a [Serializable] class.
        internal static void FillUnset(object o, int depth = 0)
        {
            if (depth > 7) return;
            for (var t = o.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    if (!Copies(f) || f.GetValue(o) != null || typeof(Object).IsAssignableFrom(f.FieldType)) continue;
                    var ft = f.FieldType;
                    object v = ft == typeof(string) ? "" : ft.IsArray ? Array.CreateInstance(ft.GetElementType(), 0)
                        : ft.IsClass && !ft.IsAbstract ? New(ft) : null;
                    if (v == null) continue;
                    f.SetValue(o, v);
                    if (ElementType(ft) == null && ft != typeof(string)) FillUnset(v, depth + 1);
                }
        }

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (var t = src.GetType(); t != null && t != typeof(object) && !IsEngineBase(t); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic))
                    if (Copies(f)) f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            // A null value stays null here, where Unity's Instantiate gives "" for a null
            // serialized string, an empty array or list for a null one, and a new instance for a
            // null [Serializable] class.
            if (v == null) return null;
            if (v is Object o)
            {
                if (map != null && map.TryGetValue(o, out var m)) return m;
                return o is StateMachineBehaviour && !o.m_Destroyed ? Instantiate(o, null, false, null, null) : o;
            }
            Type t = v.GetType();
            // A struct is kept as it stands, so Object references in it still point at the
            // original tree; Unity copies struct fields one by one and remaps them to the clones.
            if (t.IsPrimitive || t.IsEnum || v is string || t.IsValueType) return v;
            if (v is Array a)
            {
                var n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) n.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                return n;
            }
            if (v is IList list)
            {
                var n = (IList)New(t);
                foreach (var e in list) n.Add(CopyValue(e, map, depth));
                return n;
            }
            if (depth > 10) return null;
            // The value's runtime type is copied; without [SerializeReference] Unity rebuilds the
            // field's declared type, so a derived instance comes back as the base class.
            var copy = New(t);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}

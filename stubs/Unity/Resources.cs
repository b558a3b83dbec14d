// Stand-in for UnityEngine.Resources (Unity engine): loads from a resources folder, by default the
// `src/Resources` folder found by walking up from the current directory or from AppContext.BaseDirectory;
// Player.Reset(path, resourcesPath) sets another. A path is relative to that folder, without extension,
// matched case-insensitively. Loaded assets are cached (same object each Load) until UnloadAsset or Reset.
//
// Files:
//  <path>.prefab.json  a GameObject tree; Load<GameObject> (or Load<SomeComponent>, or untyped Load) returns
//      the prefab, an inactive template that Instantiate copies (it never runs Awake/Update). A node:
//        { "name": "Popup",          optional, default the file name (root) or "GameObject"
//          "active": true,           optional, default true
//          "components": [ { "type": "Full.Type.Name", "fields": { ... } }, ... ],
//          "children": [ node, ... ] }
//      "type" is a full type name searched in all loaded assemblies (a unique short name also works).
//      "UnityEngine.Transform" / "UnityEngine.RectTransform" entries set the node's own transform (a
//      RectTransform entry turns it into one): fields localPosition, localEulerAngles, localScale,
//      anchorMin, anchorMax, pivot, sizeDelta, anchoredPosition. A component that RequireComponent added
//      is reused by an entry of the same type.
//  <path>.asset.json   a ScriptableObject: { "type": "Full.Type.Name", "fields": { ... } }.
//  <path>.<txt|json|xml|bytes|any other>  a TextAsset (text and bytes of the file).
//  <path>.<png|mat|any>  art: Load<Sprite|Texture2D|Material> gives a blank placeholder of that type
//      named after the file; content is ignored. Nothing at the path: null.
//  Untyped Load(path): prefab, else asset, else a TextAsset.
//
// Field values ("fields" maps a field or settable property name, public or private, to a value):
//   number, string, bool; enum by name ("A, B" for flags) or number; array -> T[] or List<T>;
//   Vector2/3 [x,y(,z)]; Quaternion [x,y,z] Euler degrees or [x,y,z,w]; Color [r,g,b(,a)] 0..1; null;
//   { "ref": "Panel/OkButton" }  an object in the same prefab by the path of child names from the root
//       ("" = the root); the field's type picks the GameObject or its component of that type;
//   { "asset": "Sprites/logo" }  Resources.Load(path) as the field's type (a prefab for GameObject fields);
//   a JSON object -> a [Serializable] class or struct, its fields by the same rules;
//   Animator: "behaviours": ["UniRx.Triggers.ObservableStateMachineTrigger"] (state machine behaviours by
//       type name) and "transitions": ["Hide>Hidden"] (see Animator).
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static string s_Root;
        static readonly Dictionary<(string, Type), Object> s_Cache = new Dictionary<(string, Type), Object>();
        static readonly Dictionary<string, Object> s_Files = new Dictionary<string, Object>();
        static readonly Dictionary<string, Type> s_Types = new Dictionary<string, Type>();

        internal static void Reset(string root)
        {
            s_Root = root ?? FindDefault(Directory.GetCurrentDirectory()) ?? FindDefault(AppContext.BaseDirectory);
            s_Cache.Clear();
            s_Files.Clear();
        }

        static string FindDefault(string start)
        {
            for (var d = new DirectoryInfo(start); d != null; d = d.Parent)
            {
                string p = Path.Combine(d.FullName, "src", "Resources");
                if (Directory.Exists(p)) return p;
            }
            return null;
        }

        public static Object Load(string path) => Load(path, typeof(Object));
        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;
        public static Object Load(string path, Type systemTypeInstance)
        {
            var key = (path.ToLowerInvariant(), systemTypeInstance);
            if (s_Cache.TryGetValue(key, out var cached) && !cached.m_Destroyed) return cached;
            Object o = Find(path, systemTypeInstance);
            if (o != null) s_Cache[key] = o;
            return o;
        }

        public static void UnloadAsset(Object assetToUnload)
        {
            foreach (var kv in s_Cache.Where(kv => kv.Value == assetToUnload).ToArray()) s_Cache.Remove(kv.Key);
            foreach (var kv in s_Files.Where(kv => kv.Value == assetToUnload).ToArray()) s_Files.Remove(kv.Key);
        }

        public static AsyncOperation UnloadUnusedAssets() => Player.Operation(null);

        static Object Find(string path, Type type)
        {
            if (s_Root == null) return null;
            string dir = Path.Combine(s_Root, Path.GetDirectoryName(path) ?? "");
            string name = Path.GetFileName(path);
            if (!Directory.Exists(dir)) return null;
            var files = Directory.GetFiles(dir).Where(f => Path.GetFileName(f) is string fn && fn.Length > name.Length
                && fn.StartsWith(name, StringComparison.OrdinalIgnoreCase) && fn.Substring(name.Length).ToLowerInvariant() is string rest
                && (rest.LastIndexOf('.') == 0 || rest == ".prefab.json" || rest == ".asset.json")).OrderBy(f => f, StringComparer.Ordinal).ToList();
            string prefab = files.FirstOrDefault(f => f.EndsWith(".prefab.json", StringComparison.OrdinalIgnoreCase));
            string asset = files.FirstOrDefault(f => f.EndsWith(".asset.json", StringComparison.OrdinalIgnoreCase));
            string other = files.FirstOrDefault(f => f != prefab && f != asset);
            if (typeof(GameObject) == type || typeof(Component).IsAssignableFrom(type) || type == typeof(Object) && prefab != null)
            {
                if (prefab == null) return null;
                if (!s_Files.TryGetValue(prefab, out var tpl)) s_Files[prefab] = tpl = LoadPrefab(prefab, name);
                var go = (GameObject)tpl;
                return type == typeof(GameObject) || type == typeof(Object) ? go : (Object)go.GetComponent(type);
            }
            if (typeof(ScriptableObject).IsAssignableFrom(type) || type == typeof(Object) && asset != null)
            {
                if (asset == null) return null;
                if (!s_Files.TryGetValue(asset, out var so)) s_Files[asset] = so = LoadAsset(asset, name);
                return type.IsInstanceOfType(so) ? so : null;
            }
            if (other == null) return null;
            Object o;
            if (type == typeof(TextAsset) || type == typeof(Object)) o = new TextAsset(File.ReadAllText(other)) { m_Bytes = File.ReadAllBytes(other) };
            else if (type == typeof(Texture) || type == typeof(Texture2D)) o = new Texture2D(1, 1);
            else if (type == typeof(Sprite)) o = new Sprite { texture = new Texture2D(1, 1) { name = name } };
            else if (type == typeof(Material)) o = new Material((Shader)null);
            else return null;
            o.name = name;
            return o;
        }

        // ---- prefabs and assets ----
        class Pending
        {
            public object target;
            public JObject fields;
        }

        static GameObject LoadPrefab(string file, string name)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            var pending = new List<Pending>();
            var root = Build(json, name, pending);
            foreach (var p in pending) SetFields(p.target, p.fields, root);
            foreach (var c in root.GetComponentsInChildren<Component>(true)) Cloner.FillUnset(c);
            return root;
        }

        static GameObject Build(JObject node, string defaultName, List<Pending> pending)
        {
            var go = new GameObject((string)node["name"] ?? defaultName, true)
            {
                m_Active = (bool?)node["active"] ?? true,
            };
            var claimed = new HashSet<Component>();
            foreach (JObject c in node["components"] ?? new JArray())
            {
                Type type = FindType((string)c["type"]);
                Component comp;
                if (typeof(Transform).IsAssignableFrom(type))
                {
                    if (type == typeof(RectTransform) && !(go.transform is RectTransform)) go.transform.BecomeRect();
                    comp = go.transform;
                }
                else
                {
                    comp = go.m_Components.FirstOrDefault(x => x.GetType() == type && !claimed.Contains(x)) ?? go.AddComponent(type);
                    claimed.Add(comp);
                }
                if (c["fields"] is JObject f) pending.Add(new Pending { target = comp, fields = f });
            }
            foreach (JObject child in node["children"] ?? new JArray())
            {
                var t = Build(child, "GameObject", pending).transform;
                t.m_Parent = go.transform;
                go.transform.m_Children.Add(t);
            }
            return go;
        }

        static ScriptableObject LoadAsset(string file, string name)
        {
            var json = JObject.Parse(File.ReadAllText(file));
            var so = ScriptableObject.CreateInstance(FindType((string)json["type"]));
            so.name = name;
            if (json["fields"] is JObject f) SetFields(so, f, null);
            Cloner.FillUnset(so);
            return so;
        }

        internal static Type FindType(string name)
        {
            if (name == null) throw new ArgumentException("Resources: a component or asset has no \"type\".");
            if (s_Types.TryGetValue(name, out var t)) return t;
            var asms = AppDomain.CurrentDomain.GetAssemblies();
            t = asms.Select(a => a.GetType(name)).FirstOrDefault(x => x != null);
            if (t == null)
            {
                var all = asms.SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(x => x != null).ToArray(); } })
                    .Where(x => x.Name == name).ToList();
                if (all.Count == 1) t = all[0];
            }
            return s_Types[name] = t ?? throw new ArgumentException("Resources: unknown type " + name);
        }

        static void SetFields(object target, JObject fields, GameObject root)
        {
            foreach (var p in fields.Properties())
            {
                FieldInfo f = null;
                PropertyInfo prop = null;
                for (var t = target.GetType(); t != null && f == null && prop == null; t = t.BaseType)
                {
                    var flags = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                    f = t.GetField(p.Name, flags);
                    if (f == null) prop = t.GetProperty(p.Name, flags);
                }
                if (f != null) f.SetValue(target, Value(p.Value, f.FieldType, root));
                else if (prop != null && prop.CanWrite) prop.SetValue(target, Value(p.Value, prop.PropertyType, root));
                else Debug.LogError("Resources: " + target.GetType().FullName + " has no field " + p.Name);
            }
        }

        static object Value(JToken v, Type t, GameObject root)
        {
            if (v.Type == JTokenType.Null) return t.IsValueType ? Activator.CreateInstance(t) : null;
            if (typeof(Object).IsAssignableFrom(t)) return ObjectValue(v, t, root);
            if (t.IsEnum) return v.Type == JTokenType.String ? Enum.Parse(t, (string)v, true) : Enum.ToObject(t, (long)v);
            if (t == typeof(string) || t.IsPrimitive || t == typeof(decimal)) return v.ToObject(t);
            if (Cloner.ElementType(t) is Type e)
            {
                var items = ((JArray)v).Select(x => Value(x, e, root)).ToArray();
                IList list = t.IsArray ? Array.CreateInstance(e, items.Length) : (IList)Activator.CreateInstance(t);
                for (int i = 0; i < items.Length; i++)
                    if (t.IsArray) list[i] = items[i]; else list.Add(items[i]);
                return list;
            }
            if (v is JArray a)
            {
                float[] n = a.Select(x => (float)x).ToArray();
                float N(int i) => i < n.Length ? n[i] : 0;
                if (t == typeof(Vector2)) return new Vector2(N(0), N(1));
                if (t == typeof(Vector3)) return new Vector3(N(0), N(1), N(2));
                if (t == typeof(Quaternion)) return n.Length == 4 ? new Quaternion(N(0), N(1), N(2), N(3)) : Quaternion.Euler(N(0), N(1), N(2));
                if (t == typeof(Color)) return new Color(N(0), N(1), N(2), n.Length > 3 ? N(3) : 1);
            }
            if (v is JObject o)
            {
                object inst = Activator.CreateInstance(t, true);
                SetFields(inst, o, root);
                return inst;
            }
            return v.ToObject(t);
        }

        static Object ObjectValue(JToken v, Type t, GameObject root)
        {
            if (v.Type == JTokenType.String && typeof(StateMachineBehaviour).IsAssignableFrom(t))
                return ScriptableObject.CreateInstance(FindType((string)v));
            if (v is JObject o && o["asset"] != null)
                return Load((string)o["asset"], t);
            if (v is JObject r && r["ref"] != null && root != null)
            {
                string path = (string)r["ref"];
                Transform target = path == "" || path == "." ? root.transform : root.transform.Find(path);
                if (target == null) throw new ArgumentException("Resources: no object " + path + " in prefab " + root.name);
                return t == typeof(GameObject) || t == typeof(Object) ? target.gameObject : (Object)target.gameObject.GetComponent(t);
            }
            throw new ArgumentException("Resources: can't make a " + t.Name + " from " + v.ToString(Newtonsoft.Json.Formatting.None));
        }
    }
}

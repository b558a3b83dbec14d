// Stand-in for UnityEngine's runtime services and components (Unity engine): Debug, Application, Screen,
// Input (settable by the host), Physics, Camera, Canvas, renderers, materials and art placeholders,
// Gizmos, LayerMask, RenderSettings, WWW.EscapeURL, SystemLanguage. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum LogType { Error, Assert, Warning, Log, Exception }

    public static class Debug
    {
        /// <summary>
        /// Always true here; Unity gives true only in the editor and in development builds.
        /// </summary>
        public static bool isDebugBuild => true;
        static void Write(LogType type, object message)
        {
            string text = message?.ToString() ?? "Null";
            Console.Error.WriteLine(type == LogType.Log ? text : type + ": " + text);
            Application.Raise(text, type);
        }
        public static void Log(object message) => Write(LogType.Log, message);
        public static void Log(object message, Object context) => Write(LogType.Log, message);
        public static void LogFormat(string format, params object[] args) => Write(LogType.Log, string.Format(format, args));
        public static void LogWarning(object message) => Write(LogType.Warning, message);
        public static void LogWarning(object message, Object context) => Write(LogType.Warning, message);
        public static void LogWarningFormat(string format, params object[] args) => Write(LogType.Warning, string.Format(format, args));
        public static void LogError(object message) => Write(LogType.Error, message);
        public static void LogError(object message, Object context) => Write(LogType.Error, message);
        public static void LogException(Exception exception) => Write(LogType.Exception, exception);
        public static void LogException(Exception exception, Object context) => Write(LogType.Exception, exception);
        public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration = 0) { }
    }

    public static class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);
        // Every Debug.Log* call is raised here too, as in Unity (tests may listen).
        public static event LogCallback logMessageReceived;
        /// <summary>
        /// The stack trace passed is always empty here; Unity passes the logged call's stack trace.
        /// </summary>
        internal static void Raise(string text, LogType type) => logMessageReceived?.Invoke(text, "", type);

        public static string persistentDataPath { get; internal set; }
        /// <summary>
        /// Fixed values here, whatever the machine; Unity reads the identifier from the player
        /// settings and the language from the device.
        /// </summary>
        public static string identifier => "com.example.game";
        public static bool isEditor => false;
        public static bool isPlaying => true;
        public static SystemLanguage systemLanguage => SystemLanguage.English;
        /// <summary>
        /// Only logs the URL here; Unity opens it with the system's browser or handler.
        /// </summary>
        public static void OpenURL(string url) => Debug.Log("Application.OpenURL: " + url);
    }

    public static class SystemInfo
    {
        // The device's id: the same for every install on this machine.
        public static string deviceUniqueIdentifier => new Guid(System.Security.Cryptography.MD5.HashData(
            System.Text.Encoding.UTF8.GetBytes(Environment.MachineName))).ToString("N");
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Screen
    {
        /// <summary>
        /// Settable here and 1080 by 1920 until set; Unity's Screen.width and height are read-only
        /// and report the real display.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    // The host sets the touches with SetTouches before a frame. There is no mouse: its button stays up.
    public static class Input
    {
        static Touch[] s_Touches = new Touch[0];
        public static Vector3 mousePosition => Vector3.zero;
        public static void SetTouches(params Touch[] touches) => s_Touches = touches;
        /// <summary>
        /// Always false here; Unity by default reports the first touch as mouse button 0, so
        /// touch-only input still shows up in these calls.
        /// </summary>
        public static bool GetMouseButton(int button) => false;
        public static bool GetMouseButtonDown(int button) => false;
        public static bool GetMouseButtonUp(int button) => false;
        public static int touchCount => s_Touches.Length;
        public static Touch[] touches => s_Touches;
        public static Touch GetTouch(int index) => s_Touches[index];
        internal static void Reset() => s_Touches = new Touch[0];
    }

    public struct LayerMask
    {
        static readonly string[] s_Names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
        /// <summary>
        /// Only the built-in layer names are known here; a layer added in the project's tag and
        /// layer settings gives -1, where Unity gives its index.
        /// </summary>
        public static int NameToLayer(string name) => Array.IndexOf(s_Names, name) is int i && i >= 0 && name != "" ? i : -1;
        public static int GetMask(params string[] names) => names.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (m, l) => m | 1 << l);
    }

    // ---- physics: nothing collides here ----
    public struct RaycastHit
    {
        public float distance;
    }

    public static class Physics
    {
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo)
        {
            hitInfo = default;
            return false;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance) => false;
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }
    public class BoxCollider : Collider
    {
    }
    public class Rigidbody : Component
    {
        public bool freezeRotation;
    }
    public class Collision
    {
    }
    public class Collider2D : Behaviour { }
    public class Collision2D { }
    public class Joint2D : Behaviour { }

    // ---- cameras and rendering ----
    public class Camera : Behaviour
    {
        public float depth, fieldOfView = 60, orthographicSize = 5;
        public bool orthographic;
        public RenderTexture targetTexture;
        public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.gameObject.CompareTag("MainCamera"));
        public RenderTexture activeTexture => targetTexture;
        public float aspect => (float)Screen.width / Screen.height;

        // Viewport (0..1, 0..1, distance) to world, for the perspective or orthographic frustum.
        public Vector3 ViewportToWorldPoint(Vector3 p)
        {
            float h = orthographic ? orthographicSize : p.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad / 2);
            var local = new Vector3((p.x - 0.5f) * 2 * h * aspect, (p.y - 0.5f) * 2 * h, p.z);
            return transform.position + transform.rotation * local;
        }
    }

    public class Canvas : Behaviour
    {
        public Camera worldCamera;
    }

    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        [SerializeField] Material m_Material;
        [SerializeField] Material[] m_Materials;
        public string sortingLayerName = "Default";
        public int sortingOrder;
        public Material material
        {
            get => m_Material ?? (m_Material = new Material((Shader)null) { name = "Default-Material (Instance)" });
            set => m_Material = value;
        }
        public Material[] materials
        {
            get => m_Materials ?? (m_Materials = new[] { material });
            set => m_Materials = value;
        }
    }
    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }
    public class MeshRenderer : Renderer { }
    public class LineRenderer : Renderer { }
    public class TextMesh : Component
    {
        public string text;
        public Color color = Color.white;
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, float> s_Globals = new Dictionary<string, float>();
        /// <summary>
        /// Any name gives a new shader here; Unity returns null when no shader of that name is
        /// found.
        /// </summary>
        public static Shader Find(string name) => new Shader { name = name };
        public static void SetGlobalFloat(string name, float value) => s_Globals[name] = value;
        public static void WarmupAllShaders() { }
    }

    public class Material : Object
    {
        readonly Dictionary<string, object> m_Values = new Dictionary<string, object>();
        public Shader shader;
        public Material(Shader shader) { this.shader = shader ?? Shader.Find("Standard"); }
        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (var kv in source.m_Values) m_Values[kv.Key] = kv.Value;
        }
        public Color color { get => GetColor("_Color"); set => SetColor("_Color", value); }
        object Get(string name) => m_Values.TryGetValue(name, out var v) ? v : null;
        public void SetFloat(string name, float value) => m_Values[name] = value;
        public void SetColor(string name, Color value) => m_Values[name] = value;
        Color GetColor(string name) => Get(name) is Color c ? c : Color.white;
        public void SetVector(string name, Vector4 value) => m_Values[name] = value;
    }

    public static class RenderSettings
    {
        public static Color fogColor { get; set; } = Color.gray;
        public static Material skybox { get; set; }
    }

    public class Texture : Object
    {
        public int width { get; set; } = 1;
        public int height { get; set; } = 1;
    }
    public class Texture2D : Texture
    {
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
    }
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; }
    }
    public class Sprite : Object
    {
        public Texture2D texture { get; internal set; }
    }
    public class TextAsset : Object
    {
        public TextAsset() : this("") { }
        public TextAsset(string text) { this.text = text; }
        internal byte[] m_Bytes;
        public string text { get; }
        public byte[] bytes => m_Bytes ?? System.Text.Encoding.UTF8.GetBytes(text);
        public override string ToString() => text;
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; } = true;
        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    public static class Gizmos
    {
        public static Color color { get; set; } = Color.white;
        public static void DrawSphere(Vector3 center, float radius) { }
    }

    public class WWW
    {
        public static string EscapeURL(string s) => Uri.EscapeDataString(s ?? "").Replace("%20", "+");
    }
}

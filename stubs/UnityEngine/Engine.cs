// Stand-in for the Unity engine (UnityEngine): time, logging, coroutines' yield instructions, resources,
// application paths, colliders, rendering and sound types. There is no renderer and no sound device here:
// these types keep the state our scripts set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float m_Seconds;
        public WaitForSeconds(float seconds) { m_Seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour m_Owner;
        internal readonly Stack<IEnumerator> m_Stack = new Stack<IEnumerator>();
        internal bool m_Stopped, m_Done;
        private object m_Wait;
        private float m_Until;
        private int m_YieldFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) { m_Owner = owner; m_Stack.Push(routine); }

        internal void Wait(object y)
        {
            m_Wait = y;
            m_YieldFrame = Host.s_Frame;
            if (y is WaitForSeconds w) m_Until = Time.time + w.m_Seconds;
        }

        internal bool Ready()
        {
            if (m_Wait is WaitForSeconds) return Time.time >= m_Until - 1e-5f;
            if (m_Wait is AsyncOperation op) return op.isDone;
            if (m_Wait is Coroutine co) return co.m_Done;
            return Host.s_Frame > m_YieldFrame;
        }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal string m_Scene;
        internal SceneManagement.LoadSceneMode m_Mode;
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; } = Host.FrameTime;
        /// <summary>
        /// Read-only here and always FrameTime; Unity lets scripts set fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return Host.FrameTime; } }
        public static float timeScale { get; set; } = 1f;
        public static float time { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) { Host.Log(message == null ? "Null" : message.ToString(), false); }
        public static void LogError(object message) { Host.Log("Error: " + message, true); }
    }

    public class TextAsset : Object
    {
        public string text { get; private set; }

        /// <summary>A file under the output's Resources/ folder with that path and any extension.</summary>
        internal static bool TryRead(string path, out TextAsset asset)
        {
            asset = null;
            string full = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            string dir = Path.GetDirectoryName(full);
            if (!Directory.Exists(dir)) return false;
            foreach (string file in Directory.GetFiles(dir, Path.GetFileName(full) + ".*"))
            {
                asset = new TextAsset { text = File.ReadAllText(file) };
                asset.name = Path.GetFileName(path);
                return true;
            }
            return false;
        }
    }

    public static class Resources
    {
        public static Object Load(string path) { return Host.LoadAsset(path, typeof(Object)); }
        public static T Load<T>(string path) where T : Object { return (T)Host.LoadAsset(path, typeof(T)); }
    }

    public static class Application
    {
        /// <summary>The save folder: the GAME_DATA_PATH environment variable, else ./SaveData; created when missing.</summary>
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
                if (string.IsNullOrEmpty(path)) path = Path.Combine(Environment.CurrentDirectory, "SaveData");
                Directory.CreateDirectory(path);
                return path;
            }
        }

        /// <summary>No browser here: the address is printed.</summary>
        public static void OpenURL(string url) { Host.Log("OpenURL: " + url, false); }
    }

    public static class LayerMask
    {
        /// <summary>
        /// Only "Default" (0) and "UI" (5) are known. Every other name, even Unity's other built-in
        /// layers such as "Water", gives -1, where Unity returns their index.
        /// </summary>
        public static int NameToLayer(string layerName) { return layerName == "Default" ? 0 : layerName == "UI" ? 5 : -1; }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080×1920 and settable here; in Unity both are read-only and report the real
        /// screen.
        /// </summary>
        public static int width { get; set; } = 1080;
        public static int height { get; set; } = 1920;
    }

    public class Collider : Component
    {
        [SerializeField] private bool m_Enabled = true;
        [SerializeField] private bool m_IsTrigger;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger { get { return m_IsTrigger; } set { m_IsTrigger = value; } }
        /// <summary>
        /// Base colliders report zero-size bounds at the transform position, where Unity gives the
        /// collider's real world bounds.
        /// </summary>
        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
        /// <summary>
        /// Adds center and size with no rotation or scale from the transform; Unity applies both.
        /// </summary>
        public override Bounds bounds { get { return new Bounds(transform.position + center, size); } }
    }

    public class Camera : Behaviour { }

    public class Renderer : Component
    {
        public Material[] materials = new Material[0];
    }

    public class Material : Object
    {
        public Shader shader { get; set; }
    }

    public class Shader : Object
    {
        /// <summary>
        /// Always returns a new shader, even for an unknown name, where Unity returns null.
        /// </summary>
        public static Shader Find(string name) { Shader s = new Shader(); s.name = name; return s; }
    }

    public class AudioClip : Object { }

    /// <summary>No sound device: keeps what is set and what was played.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop, mute;
        public float volume = 1f;
        public bool isPlaying { get; private set; }
        public AudioClip lastOneShot { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
        /// <summary>
        /// Only records the clip; lastOneShot is not part of Unity's AudioSource.
        /// </summary>
        public void PlayOneShot(AudioClip oneShot) { lastOneShot = oneShot; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        public string name { get; internal set; }
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene() { return new Scene { name = Host.s_ActiveScene }; }

        /// <summary>Loads at the end of the frame, as Unity does.</summary>
        public static void LoadScene(string sceneName)
        {
            if (Host.HasScene(sceneName)) Host.RequestScene(sceneName);
            else Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!Host.HasScene(sceneName))
            {
                Debug.LogError("Scene '" + sceneName + "' couldn't be loaded");
                return null;
            }
            AsyncOperation op = new AsyncOperation { m_Scene = sceneName, m_Mode = mode };
            Host.AddLoad(op);
            return op;
        }
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> m_Calls = new List<UnityAction>();
        public void AddListener(UnityAction call) { m_Calls.Add(call); }
        public void Invoke() { foreach (UnityAction call in m_Calls.ToArray()) call(); }
    }
}

namespace UnityEngine.UI
{
}

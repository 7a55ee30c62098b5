// Stand-in for the Unity engine (UnityEngine): the player loop. Host is not Unity's: it is what the host
// program calls to register scenes and prefabs, run frames and reset; the rest follows Unity's rules
// (lifecycle messages found by reflection, coroutines, end-of-frame destroys, scene loads, triggers).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public const float FrameTime = 0.02f;
        /// <summary>Every error and exception logged since the last Reset.</summary>
        public static readonly List<string> Errors = new List<string>();

        internal static int s_AssetMode, s_DeferDepth;
        private static readonly List<GameObject> s_Roots = new List<GameObject>();
        private static readonly List<Component> s_AwakeQueue = new List<Component>();
        private static readonly List<Component> s_StartQueue = new List<Component>();
        private static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        private static readonly List<Object> s_DestroyQueue = new List<Object>();
        private static readonly List<AsyncOperation> s_Loads = new List<AsyncOperation>();
        private static readonly HashSet<(Collider, Collider)> s_Touching = new HashSet<(Collider, Collider)>();
        private static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
        private static readonly Dictionary<string, Func<GameObject>> s_PrefabBuilders = new Dictionary<string, Func<GameObject>>();
        internal static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> s_Methods = new Dictionary<(Type, string), MethodInfo>();
        private static string s_PendingScene;
        internal static string s_ActiveScene = "";
        internal static int s_Frame;

        // ---- the host's calls ----
        public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
        public static void RegisterPrefab(string path, Func<GameObject> build) { s_PrefabBuilders[path] = build; }

        /// <summary>Loads a scene at once (Single), as the editor's Play button does; false for an unknown name.</summary>
        public static bool LoadScene(string name) { return LoadNow(name, SceneManagement.LoadSceneMode.Single); }

        public static void Run(float seconds)
        {
            // Rounds to whole frames: Run(1) gives 50 frames of 0.02 seconds each.
            int n = (int)Math.Round(seconds / FrameTime);
            for (int i = 0; i < n; i++) Frame();
        }

        public static void Frame()
        {
            s_Frame++;
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            RunStarts();
            // Exactly one FixedUpdate runs per frame, whatever timeScale is. Unity runs none or
            // several per frame, depending on elapsed time.
            foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled && !b.m_Destroyed) Send(b, "FixedUpdate");
            CheckTriggers();
            RunStarts();
            foreach (Behaviour b in LiveBehaviours()) if (b.isActiveAndEnabled && !b.m_Destroyed) Send(b, "Update");
            RunCoroutines();
            AdvanceLoads();
            if (s_PendingScene != null) { string s = s_PendingScene; s_PendingScene = null; LoadNow(s, SceneManagement.LoadSceneMode.Single); }
            FlushDestroys();
        }

        /// <summary>Destroys every object and forgets scenes, prefabs and time, for a fresh start.</summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Roots.ToArray()) MarkDestroyed(go);
            foreach (Object o in s_Assets.Values) o.m_Destroyed = true;
            s_Roots.Clear(); s_AwakeQueue.Clear(); s_StartQueue.Clear(); s_Coroutines.Clear(); s_DestroyQueue.Clear();
            s_Loads.Clear(); s_Touching.Clear(); s_Scenes.Clear(); s_PrefabBuilders.Clear(); s_Assets.Clear(); Errors.Clear();
            s_PendingScene = null; s_ActiveScene = ""; s_Frame = 0; s_AssetMode = 0; s_DeferDepth = 0;
            Time.time = 0; Time.timeScale = 1; Time.deltaTime = FrameTime;
            Random.s_Rng = new System.Random(1);
        }

        /// <summary>The active object at a path: a root object's name, then child names.</summary>
        public static GameObject Find(string path)
        {
            string[] parts = path.Split(new[] { '/' }, 2);
            foreach (GameObject root in s_Roots.ToArray())
            {
                if (root.name != parts[0] || root.m_Destroyed) continue;
                Transform t = parts.Length > 1 ? root.transform.FindChild(parts[1]) : root.transform;
                if (t != null) return t.gameObject;
            }
            return null;
        }

        public static IEnumerable<GameObject> Roots() { return s_Roots.Where(r => !r.m_Destroyed).ToArray(); }

        // ---- engine internals ----
        internal static void AddRoot(GameObject go) { if (!s_Roots.Contains(go)) s_Roots.Add(go); }
        internal static void RemoveRoot(GameObject go) { s_Roots.Remove(go); }

        internal static void Log(string line, bool error)
        {
            Console.WriteLine(line);
            if (error) Errors.Add(line);
        }

        internal static void Build(Action build)
        {
            s_DeferDepth++;
            try { build(); }
            finally { s_DeferDepth--; }
            if (s_DeferDepth == 0) FlushAwake();
        }

        internal static void ComponentAdded(Component c)
        {
            if (c.m_GameObject.m_IsAsset) return;
            if (s_DeferDepth > 0) s_AwakeQueue.Add(c);
            else if (c.m_GameObject.activeInHierarchy) Wake(c);
        }

        private static void FlushAwake()
        {
            Component[] queue = s_AwakeQueue.ToArray();
            s_AwakeQueue.Clear();
            foreach (Component c in queue)
                if (!c.m_Destroyed && c.m_GameObject.activeInHierarchy) Wake(c);
        }

        private static void Wake(Component c)
        {
            if (!c.m_Awoken && s_DeferDepth > 0)
            {
                if (!s_AwakeQueue.Contains(c)) s_AwakeQueue.Add(c);
                return;
            }
            if (!c.m_Awoken)
            {
                c.m_Awoken = true;
                Send(c, "Awake");
                if (!c.m_Started) s_StartQueue.Add(c);
            }
            if (c is Behaviour && c.IsOn && !c.m_Destroyed) Send(c, "OnEnable");
        }

        internal static void ActivityChanged(GameObject go, bool nowActive)
        {
            if (!nowActive) s_Coroutines.RemoveAll(co => co.m_Owner.m_GameObject == go || IsUnder(co.m_Owner.m_GameObject, go));
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c.m_Destroyed) continue;
                if (nowActive) Wake(c);
                else if (c.m_Awoken && c is Behaviour && c.IsOn) Send(c, "OnDisable");
            }
            foreach (Transform child in go.transform.m_Children.ToArray())
                if (child.gameObject.m_Active) ActivityChanged(child.gameObject, nowActive);
        }

        private static bool IsUnder(GameObject go, GameObject ancestor)
        {
            for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent)
                if (t.gameObject == ancestor) return true;
            return false;
        }

        private static void RunStarts()
        {
            for (int i = 0; i < s_StartQueue.Count; i++)
            {
                Component c = s_StartQueue[i];
                if (c.m_Destroyed || c.m_Started) { s_StartQueue.RemoveAt(i--); continue; }
                if (!c.m_GameObject.activeInHierarchy || !c.IsOn) continue;
                c.m_Started = true;
                s_StartQueue.RemoveAt(i--);
                object r = Send(c, "Start");
                if (r is IEnumerator e && c is MonoBehaviour mb) StartCoroutine(mb, e);
            }
        }

        private static List<Behaviour> LiveBehaviours()
        {
            List<Behaviour> list = new List<Behaviour>();
            foreach (GameObject root in s_Roots.ToArray())
                foreach (Behaviour b in root.GetComponentsInChildren<Behaviour>())
                    if (b.m_Started && b.m_Enabled) list.Add(b);
            return list;
        }

        /// <summary>Calls a Unity message by reflection, whatever its access; logs an exception as Unity does.</summary>
        internal static object Send(Component c, string message, params object[] args)
        {
            MethodInfo m = FindMethod(c.GetType(), message, args.Length);
            if (m == null) return null;
            try { return m.Invoke(c, args); }
            catch (TargetInvocationException ex) { Log("Exception in " + c.GetType().Name + "." + message + ": " + ex.InnerException, true); }
            return null;
        }

        internal static MethodInfo FindMethod(Type type, string name, int argCount)
        {
            if (s_Methods.TryGetValue((type, name), out MethodInfo found)) return found;
            MethodInfo m = null;
            for (Type t = type; t != null && m == null; t = t.BaseType)
                m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                     .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == argCount);
            s_Methods[(type, name)] = m;
            return m;
        }

        // ---- coroutines ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.m_GameObject.activeInHierarchy)
            {
                Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!", true);
                return null;
            }
            Coroutine co = new Coroutine(owner, routine);
            s_Coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in s_Coroutines) if (co.m_Owner == (object)owner) co.m_Stopped = true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine co in s_Coroutines.ToArray())
            {
                if (co.m_Done) continue;
                if (co.m_Stopped || co.m_Owner.m_Destroyed) { co.m_Done = true; continue; }
                if (co.Ready()) Step(co);
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        private static void Step(Coroutine co)
        {
            while (true)
            {
                IEnumerator top = co.m_Stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception ex)
                {
                    Log("Exception in coroutine of " + co.m_Owner.GetType().Name + ": " + ex, true);
                    co.m_Done = true;
                    return;
                }
                if (co.m_Stopped) { co.m_Done = true; return; }
                if (!more)
                {
                    co.m_Stack.Pop();
                    if (co.m_Stack.Count == 0) { co.m_Done = true; return; }
                    continue;
                }
                object y = top.Current;
                if (y is IEnumerator nested) { co.m_Stack.Push(nested); continue; }
                co.Wait(y);
                return;
            }
        }

        // ---- destroy, scenes, triggers ----
        internal static void QueueDestroy(Object o) { if (!s_DestroyQueue.Contains(o)) s_DestroyQueue.Add(o); }

        private static void FlushDestroys()
        {
            Object[] queue = s_DestroyQueue.ToArray();
            s_DestroyQueue.Clear();
            foreach (Object o in queue) DestroyNow(o);
        }

        private static void DestroyNow(Object o)
        {
            if (o.m_Destroyed) return;
            if (o is GameObject go)
            {
                if (go.activeInHierarchy) ActivityChanged(go, false);
                SendDestroy(go);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                RemoveRoot(go);
                MarkDestroyed(go);
            }
            else if (o is Component c)
            {
                if (c.m_Awoken && c is Behaviour && c.IsOn && c.m_GameObject.activeInHierarchy) Send(c, "OnDisable");
                if (c.m_Awoken) Send(c, "OnDestroy");
                c.m_GameObject.m_Components.Remove(c);
                c.m_Destroyed = true;
            }
            else o.m_Destroyed = true;
        }

        private static void SendDestroy(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray()) if (c.m_Awoken) Send(c, "OnDestroy");
            foreach (Transform child in go.transform.m_Children.ToArray()) SendDestroy(child.gameObject);
        }

        private static void MarkDestroyed(GameObject go)
        {
            go.m_Destroyed = true;
            foreach (Component c in go.m_Components) c.m_Destroyed = true;
            foreach (Transform child in go.transform.m_Children) MarkDestroyed(child.gameObject);
        }

        internal static bool HasScene(string name) { return s_Scenes.ContainsKey(name); }
        internal static void RequestScene(string name) { s_PendingScene = name; }

        internal static bool LoadNow(string name, SceneManagement.LoadSceneMode mode)
        {
            if (!s_Scenes.TryGetValue(name, out Action build))
            {
                Log("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings", true);
                return false;
            }
            if (mode == SceneManagement.LoadSceneMode.Single)
            {
                foreach (GameObject root in s_Roots.ToArray())
                    if (!root.m_Keep) DestroyNow(root);
                s_ActiveScene = name;
            }
            Build(build);
            return true;
        }

        internal static void AddLoad(AsyncOperation op) { s_Loads.Add(op); }

        private static void AdvanceLoads()
        {
            foreach (AsyncOperation op in s_Loads.ToArray())
            {
                // Progress climbs 0.3 per frame (0, 0.3, 0.6, 0.9), so every async load finishes
                // on its fourth frame whatever the scene holds. In Unity, the time depends on the
                // actual load.
                if (op.progress < 0.85f) { op.progress += 0.3f; continue; }
                s_Loads.Remove(op);
                LoadNow(op.m_Scene, op.m_Mode);
                op.progress = 1f;
                op.isDone = true;
            }
        }

        /// <summary>
        /// Unlike Unity, no Rigidbody is needed and only OnTriggerEnter exists; OnTriggerStay and
        /// OnTriggerExit are never sent.
        /// </summary>
        private static void CheckTriggers()
        {
            List<Collider> all = new List<Collider>();
            foreach (GameObject root in s_Roots.ToArray())
                foreach (Collider c in root.GetComponentsInChildren<Collider>())
                    if (c.enabled) all.Add(c);
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            foreach (Collider t in all)
            {
                if (!t.isTrigger) continue;
                Bounds b = t.bounds;
                foreach (Collider o in all)
                {
                    // A contact counts only when the other collider's transform position lies
                    // inside the trigger's bounds, not when the two volumes overlap as in Unity.
                    if (o.gameObject == t.gameObject || !b.Contains(o.transform.position)) continue;
                    now.Add((t, o));
                    if (s_Touching.Contains((t, o))) continue;
                    // The message goes only to the trigger's own object. Unity also sends it to
                    // the other collider's object.
                    foreach (MonoBehaviour mb in t.gameObject.GetComponents<MonoBehaviour>())
                        if (!t.m_Destroyed && t.gameObject.activeInHierarchy) Send(mb, "OnTriggerEnter", o);
                }
            }
            s_Touching.Clear();
            s_Touching.UnionWith(now);
        }

        // ---- instantiate ----
        internal static void FillEmptyLists(Component c)
        {
            foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public))
            {
                if (f.GetValue(c) != null) continue;
                if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
                else if (f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
                    f.SetValue(c, Activator.CreateInstance(f.FieldType));
            }
        }

        internal static Object Instantiate(Object original)
        {
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            if (src == null)
            {
                // Anything neither a GameObject nor a Component comes back as a fresh instance
                // with only its name copied. Unity copies its serialized fields as well, for
                // example those of a ScriptableObject.
                Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
                copy.name = original.name;
                return copy;
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component, Component)> pairs = new List<(Component, Component)>();
            GameObject clone = null;
            s_DeferDepth++;
            try
            {
                clone = CloneTree(src, map, pairs);
                clone.name = src.name + "(Clone)";
                foreach ((Component from, Component to) in pairs) CopyFields(from, to, map);
            }
            finally { s_DeferDepth--; }
            if (s_DeferDepth == 0) FlushAwake();
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject src, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject dst = new GameObject(src.name);
            dst.m_Active = src.m_Active;
            dst.layer = src.layer;
            map[src] = dst;
            map[src.transform] = dst.transform;
            dst.transform.localPosition = src.transform.localPosition;
            dst.transform.localRotation = src.transform.localRotation;
            dst.transform.localScale = src.transform.localScale;
            foreach (Component c in src.m_Components)
            {
                if (c is Transform || c.m_Destroyed) continue;
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.m_GameObject = dst;
                dst.m_Components.Add(copy);
                map[c] = copy;
                pairs.Add((c, copy));
                ComponentAdded(copy);
            }
            foreach (Transform child in src.transform.m_Children.ToArray())
            {
                if (child.m_Destroyed) continue;
                GameObject cc = CloneTree(child.gameObject, map, pairs);
                cc.transform.SetParent(dst.transform, false);
            }
            return dst;
        }

        private static void CopyFields(Component from, Component to, Dictionary<object, object> map)
        {
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute))) continue;
                    f.SetValue(to, Remap(f.GetValue(from), map));
                }
        }

        private static object Remap(object v, Dictionary<object, object> map)
        {
            if (v == null) return null;
            if (map.TryGetValue(v, out object mapped)) return mapped;
            if (v is Array arr)
            {
                Array copy = Array.CreateInstance(arr.GetType().GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) copy.SetValue(Remap(arr.GetValue(i), map), i);
                return copy;
            }
            if (v is IList list && v.GetType().IsGenericType)
            {
                IList copy = (IList)Activator.CreateInstance(v.GetType());
                foreach (object item in list) copy.Add(Remap(item, map));
                return copy;
            }
            // Other references, including instances of serializable plain classes, stay shared
            // between original and clone. Unity's Instantiate copies such class fields by value.
            return v;
        }

        // ---- assets ----
        internal static Object LoadAsset(string path, Type want)
        {
            // Results are cached per path and type until destroyed.
            if (s_Assets.TryGetValue(path + "|" + want.Name, out Object cached) && !cached.m_Destroyed) return cached;
            Object result = null;
            if (s_PrefabBuilders.TryGetValue(path, out Func<GameObject> build) && want.IsAssignableFrom(typeof(GameObject)))
            {
                s_AssetMode++;
                try { result = build(); }
                finally { s_AssetMode--; }
            }
            else if (want.IsAssignableFrom(typeof(TextAsset)) && TextAsset.TryRead(path, out TextAsset text)) result = text;
            else if (want == typeof(TextAsset)) return null;
            else
            {
                // A path with no registered prefab and no text file still yields, and caches, a
                // new empty object. Unity's Resources.Load returns null there; here only a
                // TextAsset lookup can come back null.
                s_AssetMode++;
                try { result = want.IsAssignableFrom(typeof(GameObject)) ? new GameObject() : (Object)Activator.CreateInstance(want, true); }
                finally { s_AssetMode--; }
                // The name is the last path segment: "Sound/BGM/bgm_0" gives "bgm_0".
                result.name = path.Substring(path.LastIndexOf('/') + 1);
            }
            s_Assets[path + "|" + want.Name] = result;
            return result;
        }
    }
}

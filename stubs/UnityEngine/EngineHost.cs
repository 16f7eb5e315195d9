/*
 * Stand-in for the Unity engine's runtime (not a Unity type): the live objects, their lifecycle
 * calls, the frame loop the Player drives, Invoke, destroys, scene loading and what is printed
 * of what a player would see or hear.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Keeps every live GameObject, the objects waiting on an open build, timed destroys, Invoke
    /// calls and queued actions, and drives them all from Frame in this order: queued actions,
    /// Start, Update, invokes, coroutines, animators, LateUpdate, canvases, 2D physics, GUI,
    /// end-of-frame coroutines, due destroys and then any requested scene load. BeginBuild and
    /// EndBuild nest, and objects registered while any build is open get no lifecycle calls until
    /// the outermost EndBuild. Lifecycle and Invoke messages go by name through Messages, which
    /// caches the reflected methods for each type and name.
    /// </summary>
    public static class EngineHost
    {
        private static readonly List<GameObject> live = new List<GameObject>();
        private static readonly List<GameObject> pending = new List<GameObject>();
        private static readonly List<Tuple<Object, float>> destroyQueue = new List<Tuple<Object, float>>();
        private static readonly List<InvokeEntry> invokes = new List<InvokeEntry>();
        private static int building;
        private static string sceneToLoad;

        /// <summary>Where prints go.</summary>
        public static TextWriter Out = Console.Out;
        /// <summary>Builds the named scene's objects (set by the Player).</summary>
        public static Action<string> SceneBuilder;
        private static readonly List<Action> later = new List<Action>();
        public static float FrameTime = 1f / 30f;
        public static bool QuitRequested;
        public static bool LogDebug = true;
        public static string PersistentDataPath = Path.Combine(Path.GetTempPath(), "palacepets");
        public static string StreamingAssetsPath = "Assets/StreamingAssets";
        public static string DataPath = "Assets";
        public static string TemporaryCachePath = Path.Combine(Path.GetTempPath(), "palacepets-cache");
        public static SystemLanguage Language = SystemLanguage.English;
        public static NetworkReachability Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        public static string ActiveScene = "";
        public static int FrameCount;

        public static IEnumerable<GameObject> LiveObjects { get { return live.ToArray(); } }

        public static void Print(string kind, string text) { Out.WriteLine("[" + kind + "] " + text); }

        public static string PathOf(GameObject go)
        {
            string path = go.name;
            for (Transform t = go.transform.m_Parent; t != null; t = t.m_Parent) path = t.name + "/" + path;
            return path;
        }

        /// <summary>While building, new objects get no lifecycle calls until EndBuild.</summary>
        public static void BeginBuild() { building++; }

        public static void EndBuild()
        {
            if (--building > 0) return;
            GameObject[] toWake = pending.ToArray();
            pending.Clear();
            foreach (GameObject go in toWake) go.m_Pending = false;
            foreach (GameObject go in toWake)
            {
                if (!go.m_IsAsset && !go.m_Destroyed) RefreshObject(go);
            }
        }

        /// <summary>Marks a built tree as an asset: a prefab that only Instantiate brings to life.</summary>
        public static T MakeAsset<T>(T obj) where T : Object
        {
            GameObject go = obj as GameObject ?? (obj as Component)?.gameObject;
            if (go != null)
            {
                foreach (Transform t in go.GetComponentsInChildren<Transform>(true))
                {
                    t.m_GameObject.m_IsAsset = true;
                    t.m_GameObject.m_Pending = false;
                    live.Remove(t.m_GameObject);
                    pending.Remove(t.m_GameObject);
                }
            }
            return obj;
        }

        internal static void Register(GameObject go)
        {
            if (building > 0)
            {
                go.m_Pending = true;
                pending.Add(go);
            }
            live.Add(go);
        }

        internal static void Reparented(GameObject go)
        {
            Transform p = go.transform.m_Parent;
            if (p != null && p.m_GameObject.m_IsAsset && !go.m_IsAsset) MakeAsset(go);
        }

        private static bool Dormant(GameObject go) { return go.m_IsAsset || go.m_Pending || go.m_Destroyed; }

        internal static void ComponentAdded(Component c)
        {
            if (c is Behaviour b && !Dormant(c.m_GameObject)) Refresh(b);
        }

        /// <summary>Brings a behaviour's calls in line with its state: Awake once when its object
        /// is first active, OnEnable/OnDisable as it becomes enabled and active or stops being so.</summary>
        internal static void Refresh(Behaviour b)
        {
            GameObject go = b.m_GameObject;
            if (go == null || Dormant(go) || b.m_Destroyed) return;
            bool active = go.activeInHierarchy;
            if (active && !b.m_Awoken)
            {
                b.m_Awoken = true;
                if (b is MonoBehaviour) Messages.Call(b, "Awake", null, false);
                if (b.m_Destroyed || go.m_Destroyed) return;
            }
            bool want = active && b.m_Enabled;
            if (want && !b.m_LiveEnabled)
            {
                b.m_LiveEnabled = true;
                b.OnEnableInternal();
                if (b is MonoBehaviour) Messages.Call(b, "OnEnable", null, false);
            }
            else if (!want && b.m_LiveEnabled)
            {
                b.m_LiveEnabled = false;
                if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null, false);
                b.OnDisableInternal();
            }
            if (!active && b is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        private static void RefreshObject(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                if (c is Behaviour b && !c.m_Destroyed) Refresh(b);
            }
        }

        internal static void RefreshTree(GameObject go)
        {
            if (Dormant(go)) return;
            RefreshObject(go);
            foreach (Transform child in go.transform.m_Children.ToArray()) RefreshTree(child.m_GameObject);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            destroyQueue.Add(Tuple.Create(obj, Time.time + delay));
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj == null) return;
            if (obj is GameObject go)
            {
                foreach (Transform child in go.transform.m_Children.ToArray()) DestroyNow(child.m_GameObject);
                foreach (Component c in go.m_Components.ToArray().Reverse()) DestroyComponent(c);
                if (go.transform.m_Parent != null) go.transform.m_Parent.m_Children.Remove(go.transform);
                go.transform.m_Parent = null;
                live.Remove(go);
                pending.Remove(go);
                go.m_Destroyed = true;
            }
            else if (obj is Component c)
            {
                DestroyComponent(c);
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void DestroyComponent(Component c)
        {
            if (c.m_Destroyed) return;
            if (c is Behaviour b)
            {
                if (b.m_LiveEnabled)
                {
                    b.m_LiveEnabled = false;
                    if (b is MonoBehaviour) Messages.Call(b, "OnDisable", null, false);
                    b.OnDisableInternal();
                }
                if (b is MonoBehaviour mb)
                {
                    mb.StopAllCoroutines();
                    CancelInvoke(mb, null);
                    if (b.m_Awoken) Messages.Call(b, "OnDestroy", null, false);
                }
            }
            c.m_Destroyed = true;
        }

        private sealed class InvokeEntry
        {
            public MonoBehaviour Target;
            public string Method;
            public float At;
            public float Repeat;
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay, float repeat)
        {
            invokes.Add(new InvokeEntry { Target = target, Method = method, At = Time.time + delay, Repeat = repeat });
        }

        internal static void CancelInvoke(MonoBehaviour target, string method)
        {
            invokes.RemoveAll(e => e.Target == target && (method == null || e.Method == method));
        }

        internal static bool IsInvoking(MonoBehaviour target, string method)
        {
            return invokes.Any(e => e.Target == target && (method == null || e.Method == method));
        }

        /// <summary>Runs an action at the start of the next frame (the device's and plugins'
        /// answers arrive this way).</summary>
        public static void Later(Action action) { later.Add(action); }

        /// <summary>Asks for a scene load at the end of this frame.</summary>
        internal static void RequestScene(string name) { sceneToLoad = name; }

        /// <summary>Loads a scene now: destroys what isn't kept, builds the new scene, sends
        /// OnLevelWasLoaded.</summary>
        public static void LoadSceneNow(string name)
        {
            sceneToLoad = null;
            foreach (GameObject go in live.ToArray())
            {
                if (go.transform.m_Parent == null && !go.m_DontDestroy && !go.m_Destroyed) DestroyNow(go);
            }
            ActiveScene = name;
            Time.s_LevelLoadTime = Time.time;
            Print("scene", "loading " + name);
            BeginBuild();
            try
            {
                SceneBuilder?.Invoke(name);
            }
            finally
            {
                EndBuild();
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                Messages.Call(b, "OnLevelWasLoaded", SceneManagement.SceneManager.IndexOf(name), false);
            }
            SceneManagement.SceneManager.RaiseLoaded(name);
        }

        private static List<MonoBehaviour> Behaviours()
        {
            var list = new List<MonoBehaviour>();
            foreach (GameObject go in live.ToArray())
            {
                if (go.m_Pending || go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c is MonoBehaviour b && b.m_Enabled && !b.m_Destroyed) list.Add(b);
                }
            }
            return list;
        }

        /// <summary>Runs one frame of the player loop.</summary>
        public static void Frame()
        {
            FrameCount++;
            Time.Advance(FrameTime);
            Input.BeginFrame();
            Action[] due = later.ToArray();
            later.Clear();
            foreach (Action a in due) a();
            foreach (MonoBehaviour b in Behaviours())
            {
                if (!b.m_Started && b.isActiveAndEnabled)
                {
                    b.m_Started = true;
                    Messages.Call(b, "Start", null, false);
                }
            }
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "Update", null, false);
            }
            RunInvokes();
            RunCoroutines(false);
            Animator.TickAll(Time.deltaTime);
            foreach (MonoBehaviour b in Behaviours())
            {
                if (b.m_Started && b.isActiveAndEnabled) Messages.Call(b, "LateUpdate", null, false);
            }
            Canvas.ForceUpdateCanvases();
            // 2D physics steps once per frame here, after LateUpdate, whereas Unity runs its
            // physics in the fixed-step loop before Update.
            Physics2D.Step();
            GUILayout.Pass(Behaviours());
            RunCoroutines(true);
            foreach (Tuple<Object, float> d in destroyQueue.ToArray())
            {
                if (d.Item2 <= Time.time)
                {
                    destroyQueue.Remove(d);
                    DestroyNow(d.Item1);
                }
            }
            if (sceneToLoad != null) LoadSceneNow(sceneToLoad);
        }

        /// <summary>Runs frames for the given seconds of game time.</summary>
        public static void Run(float seconds)
        {
            int frames = Mathf.Max(1, Mathf.RoundToInt(seconds / FrameTime));
            for (int i = 0; i < frames && !QuitRequested; i++) Frame();
        }

        private static void RunInvokes()
        {
            foreach (InvokeEntry e in invokes.ToArray())
            {
                if (e.At > Time.time || !invokes.Contains(e)) continue;
                if (e.Target == null)
                {
                    invokes.Remove(e);
                    continue;
                }
                if (e.Repeat > 0f) e.At += e.Repeat;
                else invokes.Remove(e);
                Messages.Call(e.Target, e.Method, null, false);
            }
        }

        private static void RunCoroutines(bool endOfFrame)
        {
            foreach (GameObject go in live.ToArray())
            {
                foreach (Component c in go.m_Components.ToArray())
                {
                    if (!(c is MonoBehaviour b) || b.m_Coroutines.Count == 0) continue;
                    foreach (Coroutine co in b.m_Coroutines.ToArray())
                    {
                        if (co.Ready(endOfFrame)) co.Step();
                    }
                }
            }
        }

        /// <summary>Clears every live object and pending call (tests start from nothing).</summary>
        public static void Reset()
        {
            // Objects made while others are torn down (a manager asked for in OnDisable) go too.
            for (int pass = 0; pass < 5 && live.Count > 0; pass++)
            {
                foreach (GameObject go in live.ToArray()) DestroyNow(go);
            }
            live.Clear();
            pending.Clear();
            destroyQueue.Clear();
            invokes.Clear();
            later.Clear();
            Input.Reset();
            building = 0;
            sceneToLoad = null;
            QuitRequested = false;
            ActiveScene = "";
        }
    }

    /// <summary>Calls a component's message method by name, as Unity's messaging does.</summary>
    internal static class Messages
    {
        private static readonly Dictionary<Tuple<Type, string>, MethodInfo[]> cache = new Dictionary<Tuple<Type, string>, MethodInfo[]>();

        private static MethodInfo[] Find(Type type, string name)
        {
            var key = Tuple.Create(type, name);
            if (!cache.TryGetValue(key, out MethodInfo[] found))
            {
                var list = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    list.AddRange(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        .Where(m => !list.Any(l => l.GetBaseDefinition() == m.GetBaseDefinition() || (l.Name == m.Name && SameParams(l, m)))));
                }
                found = list.ToArray();
                cache[key] = found;
            }
            return found;
        }

        private static bool SameParams(MethodInfo a, MethodInfo b)
        {
            return a.GetParameters().Select(p => p.ParameterType).SequenceEqual(b.GetParameters().Select(p => p.ParameterType));
        }

        /// <summary>Calls the named method; returns whether one was found.</summary>
        internal static bool Call(object target, string name, object arg, bool withArg)
        {
            MethodInfo[] methods = Find(target.GetType(), name);
            if (methods.Length == 0) return false;
            MethodInfo m = methods.FirstOrDefault(x => x.GetParameters().Length == 1 && (arg == null ? !x.GetParameters()[0].ParameterType.IsValueType : x.GetParameters()[0].ParameterType.IsInstanceOfType(arg)))
                ?? methods.FirstOrDefault(x => x.GetParameters().Length == 0)
                ?? methods[0];
            object[] args = m.GetParameters().Length == 0 ? null : new[] { Convert(arg, m.GetParameters()[0].ParameterType) };
            try
            {
                object result = m.Invoke(target, args);
                if (result is System.Collections.IEnumerator routine && target is MonoBehaviour mb) mb.StartCoroutine(routine);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }

        private static object Convert(object arg, Type to)
        {
            if (arg == null || to.IsInstanceOfType(arg)) return arg;
            if (to.IsEnum && arg is string s) return Enum.Parse(to, s);
            try
            {
                return System.Convert.ChangeType(arg, to, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch (Exception)
            {
                return to.IsValueType ? Activator.CreateInstance(to) : null;
            }
        }

        internal static object Invoke(object target, string name, object arg)
        {
            MethodInfo m = Find(target.GetType(), name).FirstOrDefault();
            if (m == null) return null;
            return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { arg });
        }
    }
}

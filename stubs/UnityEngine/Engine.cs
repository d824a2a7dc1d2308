// Stand-in for UnityEngine (Unity 3.5 engine API): the player loop, Time, Application, coroutines.
//
// Host API (the stand-in's own; real Unity has no such class):
//   Engine.RunFrame()                  one frame: time step, Start, Update, coroutines, LateUpdate, OnGUI,
//                                      then delayed Destroy, a pending Application.LoadLevel, a pending Quit.
//   Engine.RunFrames(int n)            n frames.
//   Engine.RunUntil(Func<bool>, int)   frames until the condition holds (checked before each frame); false if maxFrames ran out.
//   Engine.Run(Func<bool> stopped)     frames until Application.Quit / Engine.Quit or stopped(), paced to real time when FrameTime > 0.
//   Engine.Quit()                      OnApplicationQuit to every behaviour, PlayerPrefs.Save, destroys the scene; HasQuit = true.
//   Engine.SendApplicationPause(bool)  OnApplicationPause(bool) (or ()) to every active behaviour.
//   Engine.Reset()                     destroys every scene object and resets time, level, quit state and Resources' cache.
//   Engine.FrameTime                   seconds per frame before Time.timeScale (default 1/30); <= 0 uses real elapsed time.
//   Engine.RethrowExceptions           false (default): exceptions from scripts are logged and the loop goes on, as in Unity;
//                                      true: they are rethrown to the host.
//   Engine.HasQuit, Engine.InFrame     state.
//   Application.LevelBuilders[name]    Action run when level `name` loads, to create that scene's objects.
//   Application.Levels                 level names, index = Application.loadedLevel (unknown names are appended).
//   Application.platform / isEditor / isPlaying / isWebPlayer / systemLanguage   settable settings.
//   Resources.Root, Resources.PrefabBuilders, Resources.PlaceholderTypes, PlayerPrefs.Folder   (see Resources.cs, PlayerPrefs.cs)
//   Screen.width/height, Input.mousePosition, Input.SetMouseButton(int, bool), Debug.isDebugBuild (default false),
//   TouchScreenKeyboard.Last, LayerMask.LayerNames   (see Misc.cs, Math.cs)
//   Camera.main is the first enabled camera on an active object tagged "MainCamera".
// Timing: Destroy, Application.LoadLevel and Application.Quit called by scripts inside a frame take effect at the end of
// that frame. Called by the host between frames they take effect at once. Called by scripts that the host set off between
// frames (Awake/OnEnable inside the host's AddComponent/Instantiate, a level builder): Destroy takes effect when that host
// call returns, LoadLevel and Quit at the end of the next frame. Destroy(obj, t) waits t seconds of scaled time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Threading;

namespace UnityEngine
{
    public static class Engine
    {
        internal static readonly List<GameObject> sceneObjects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        internal static int templateDepth;

        private static readonly List<KeyValuePair<Object, float>> pendingDestroys = new List<KeyValuePair<Object, float>>();
        private static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();
        private static int scriptDepth;
        private static string pendingLevel;
        private static bool quitRequested;
        private static float lastRealTime;

        public static float FrameTime { get; set; } = 1f / 30f;
        public static bool RethrowExceptions { get; set; }
        public static bool HasQuit { get; private set; }
        public static bool InFrame { get; private set; }

        public static void RunFrame()
        {
            if (HasQuit)
            {
                return;
            }
            InFrame = true;
            try
            {
                float real = Time.realtimeSinceStartup;
                // Each frame advances by the fixed FrameTime (1/30 s by default) times timeScale,
                // however long the frame really took. Unity's deltaTime instead follows the
                // measured frame time. Real elapsed time is used only when FrameTime is zero or
                // less.
                float step = FrameTime > 0f ? FrameTime : real - lastRealTime;
                lastRealTime = real;
                Time.frameCount++;
                Time.deltaTime = step * Time.timeScale;
                Time.timeValue += (double)step * Time.timeScale;

                RunStarts();
                // No FixedUpdate is ever sent in this loop, unlike Unity, which also calls
                // FixedUpdate at its fixed timestep.
                Broadcast("Update", true);
                RunCoroutines();
                Broadcast("LateUpdate", true);
                // OnGUI is called once per frame here, unlike Unity, which calls it several times
                // a frame, once for each GUI event such as layout and repaint.
                Broadcast("OnGUI", true);
                ProcessDestroys();
                if (pendingLevel != null)
                {
                    LoadLevelNow(pendingLevel);
                }
            }
            finally
            {
                InFrame = false;
            }
            if (quitRequested)
            {
                Quit();
            }
        }

        public static void RunFrames(int count)
        {
            for (int i = 0; i < count && !HasQuit; i++)
            {
                RunFrame();
            }
        }

        public static bool RunUntil(Func<bool> condition, int maxFrames)
        {
            for (int i = 0; i < maxFrames && !HasQuit; i++)
            {
                if (condition())
                {
                    return true;
                }
                RunFrame();
            }
            return condition();
        }

        public static void Run(Func<bool> stopped)
        {
            while (!HasQuit && !stopped())
            {
                float start = Time.realtimeSinceStartup;
                RunFrame();
                float rest = FrameTime - (Time.realtimeSinceStartup - start);
                if (FrameTime > 0f && rest > 0f)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(rest));
                }
            }
        }

        public static void Quit()
        {
            if (HasQuit)
            {
                return;
            }
            if (InFrame || scriptDepth > 0)
            {
                quitRequested = true;
                return;
            }
            quitRequested = false;
            Broadcast("OnApplicationQuit", false);
            PlayerPrefs.Save();
            DestroyScene(false);
            HasQuit = true;
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (!mb.isDestroyed && mb.go.activeFlag)
                {
                    SendMessageTo(mb, "OnApplicationPause", paused);
                }
            }
        }

        public static void Reset()
        {
            DestroyScene(false);
            sceneObjects.Clear();
            behaviours.Clear();
            routines.Clear();
            pendingDestroys.Clear();
            pendingLevel = null;
            quitRequested = false;
            HasQuit = false;
            templateDepth = 0;
            scriptDepth = 0;
            Time.timeValue = 0.0;
            Time.deltaTime = 0f;
            Time.frameCount = 0;
            Time.timeScale = 1f;
            Application.loadedLevelName = string.Empty;
            Application.loadedLevel = -1;
            Resources.ClearCache();
        }

        private static void RunStarts()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                bool any = false;
                foreach (MonoBehaviour mb in behaviours.ToArray())
                {
                    if (!mb.started && mb.live && !mb.isDestroyed)
                    {
                        any = true;
                        mb.started = true;
                        SendMessageTo(mb, "Start", null);
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void Broadcast(string message, bool startedOnly)
        {
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && !mb.isDestroyed && (mb.started || !startedOnly))
                {
                    SendMessageTo(mb, message, null);
                }
            }
        }

        // Finds a method by name as Unity does: any access, most derived class first.
        internal static MethodInfo FindMethod(Type type, string name)
        {
            (Type, string) key = (type, name);
            MethodInfo found;
            if (methodCache.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                    {
                        if (found == null || m.GetParameters().Length == 0)
                        {
                            found = m;
                        }
                    }
                }
            }
            methodCache[key] = found;
            return found;
        }

        // Calls a message method if the behaviour has one; an IEnumerator result runs as a coroutine.
        internal static bool SendMessageTo(MonoBehaviour mb, string name, object arg)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            if (m == null)
            {
                return false;
            }
            object[] args = null;
            if (m.GetParameters().Length == 1)
            {
                args = new object[] { arg };
            }
            object result = null;
            EnterScript();
            try
            {
                result = m.Invoke(mb, args);
            }
            catch (TargetInvocationException ex)
            {
                Report(ex.InnerException ?? ex);
            }
            catch (ArgumentException ex)
            {
                Report(ex);
            }
            finally
            {
                ExitScript();
            }
            IEnumerator routine = result as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(mb, routine, name);
            }
            return true;
        }

        // While script code runs, Destroy / LoadLevel / Quit are deferred as in Unity; when the outermost script call
        // made by the host between frames returns, the deferred destroys are done.
        private static void EnterScript()
        {
            scriptDepth++;
        }

        private static void ExitScript()
        {
            scriptDepth--;
            if (scriptDepth == 0 && !InFrame)
            {
                ProcessDestroys();
            }
        }

        internal static void Report(Exception ex)
        {
            Debug.LogException(ex);
            if (RethrowExceptions)
            {
                ExceptionDispatchInfo.Capture(ex).Throw();
            }
        }

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            Coroutine c = new Coroutine();
            c.owner = owner;
            c.routine = routine;
            c.methodName = methodName;
            if (routine == null)
            {
                c.done = true;
                return c;
            }
            if (owner.isDestroyed || owner.go == null || !owner.go.inScene || !owner.go.activeFlag)
            {
                Debug.LogWarning("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                c.done = true;
                return c;
            }
            owner.coroutines.Add(c);
            routines.Add(c);
            Step(c);
            return c;
        }

        private static void Step(Coroutine c)
        {
            c.lastFrame = Time.frameCount;
            bool more;
            EnterScript();
            try
            {
                more = c.routine.MoveNext();
            }
            catch (Exception ex)
            {
                more = false;
                Report(ex);
            }
            finally
            {
                ExitScript();
            }
            if (c.done)
            {
                return;
            }
            if (!more)
            {
                Finish(c);
                return;
            }
            c.current = c.routine.Current;
            WaitForSeconds wait = c.current as WaitForSeconds;
            if (wait != null)
            {
                c.resumeTime = Time.time + wait.seconds;
            }
        }

        private static void Finish(Coroutine c)
        {
            c.done = true;
            c.owner.coroutines.Remove(c);
            foreach (Coroutine waiter in routines.ToArray())
            {
                if (!waiter.done && ReferenceEquals(waiter.current, c))
                {
                    waiter.current = null;
                    Step(waiter);
                }
            }
        }

        private static bool Ready(Coroutine c)
        {
            Coroutine nested = c.current as Coroutine;
            if (nested != null)
            {
                return nested.done;
            }
            if (c.lastFrame >= Time.frameCount)
            {
                return false;
            }
            if (c.current is WaitForSeconds)
            {
                return Time.time >= c.resumeTime;
            }
            WWW www = c.current as WWW;
            if (www != null)
            {
                return www.isDone;
            }
            return true;
        }

        private static void RunCoroutines()
        {
            foreach (Coroutine c in routines.ToArray())
            {
                if (!c.done && Ready(c))
                {
                    Step(c);
                }
            }
            routines.RemoveAll(c => c.done);
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay <= 0f && !InFrame && scriptDepth == 0)
            {
                DestroyNow(obj);
                return;
            }
            pendingDestroys.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private static void ProcessDestroys()
        {
            for (int pass = 0; pass < 100; pass++)
            {
                List<Object> due = new List<Object>();
                for (int i = pendingDestroys.Count - 1; i >= 0; i--)
                {
                    if (pendingDestroys[i].Value <= Time.time || pendingDestroys[i].Key.isDestroyed)
                    {
                        due.Insert(0, pendingDestroys[i].Key);
                        pendingDestroys.RemoveAt(i);
                    }
                }
                if (due.Count == 0)
                {
                    return;
                }
                foreach (Object obj in due)
                {
                    DestroyNow(obj);
                }
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (obj.isDestroyed)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go != null)
            {
                Transform parent = go.tr.parentTr;
                DestroyTree(go);
                if (parent != null)
                {
                    parent.children.Remove(go.tr);
                    go.tr.parentTr = null;
                }
                return;
            }
            if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the game object instead.");
                return;
            }
            Component c = obj as Component;
            if (c != null)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null)
                {
                    mb.Deactivate();
                    if (mb.awoken)
                    {
                        SendMessageTo(mb, "OnDestroy", null);
                    }
                    behaviours.Remove(mb);
                }
                if (c.go != null)
                {
                    c.go.components.Remove(c);
                }
                c.isDestroyed = true;
                return;
            }
            obj.isDestroyed = true;
        }

        private static void DestroyTree(GameObject go)
        {
            if (go.isDestroyed)
            {
                return;
            }
            foreach (Transform child in go.tr.children.ToArray())
            {
                DestroyTree(child.go);
            }
            List<MonoBehaviour> mbs = new List<MonoBehaviour>();
            foreach (Component c in go.components)
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb != null && !mb.isDestroyed)
                {
                    mbs.Add(mb);
                }
            }
            foreach (MonoBehaviour mb in mbs)
            {
                mb.Deactivate();
            }
            foreach (MonoBehaviour mb in mbs)
            {
                if (mb.awoken)
                {
                    SendMessageTo(mb, "OnDestroy", null);
                }
                behaviours.Remove(mb);
            }
            foreach (Component c in go.components)
            {
                c.isDestroyed = true;
            }
            go.isDestroyed = true;
            sceneObjects.Remove(go);
        }

        private static void DestroyScene(bool keepDontDestroyOnLoad)
        {
            foreach (GameObject go in sceneObjects.ToArray())
            {
                if (!go.isDestroyed && go.tr.parentTr == null && !(keepDontDestroyOnLoad && go.dontDestroyOnLoad))
                {
                    DestroyNow(go);
                }
            }
        }

        internal static void RequestLevel(string name)
        {
            if (InFrame || scriptDepth > 0)
            {
                pendingLevel = name;
            }
            else
            {
                LoadLevelNow(name);
            }
        }

        private static void LoadLevelNow(string name)
        {
            pendingLevel = null;
            DestroyScene(true);
            // A name not yet in Levels is appended and loaded, with its builder or as an empty
            // scene. Unity instead logs an error and loads nothing when a level is missing from
            // the build settings.
            int index = Application.Levels.IndexOf(name);
            if (index < 0)
            {
                Application.Levels.Add(name);
                index = Application.Levels.Count - 1;
            }
            Application.loadedLevelName = name;
            Application.loadedLevel = index;
            Debug.Log("Loading level '" + name + "'.");
            Action builder;
            if (Application.LevelBuilders.TryGetValue(name, out builder))
            {
                EnterScript();
                try
                {
                    builder();
                }
                catch (Exception ex)
                {
                    Report(ex);
                }
                finally
                {
                    ExitScript();
                }
            }
            else
            {
                Debug.Log("Level '" + name + "' has no builder; the scene is empty.");
            }
            foreach (MonoBehaviour mb in behaviours.ToArray())
            {
                if (mb.live && !mb.isDestroyed)
                {
                    SendMessageTo(mb, "OnLevelWasLoaded", index);
                }
            }
        }

        internal static Object[] FindObjects(Type type, bool includeInactive)
        {
            List<Object> found = new List<Object>();
            foreach (GameObject go in sceneObjects)
            {
                if (go.isDestroyed || !(includeInactive || go.activeFlag))
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    found.Add(go);
                    continue;
                }
                foreach (Component c in go.components)
                {
                    if (!c.isDestroyed && type.IsInstanceOfType(c))
                    {
                        found.Add(c);
                    }
                }
            }
            return TypedArray(found, type);
        }

        // Unity hands back an array of the asked type, so callers may cast it to T[].
        internal static Object[] TypedArray(List<Object> items, Type type)
        {
            if (!typeof(Object).IsAssignableFrom(type))
            {
                return items.ToArray();
            }
            Object[] array = (Object[])Array.CreateInstance(type, items.Count);
            items.CopyTo(array);
            return array;
        }

        // Object.Instantiate: clones a game object with its children and components.
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            if (Object.IsNull(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            Component sourceComponent = original as Component;
            if (sourceComponent != null)
            {
                source = sourceComponent.gameObject;
            }
            if (source == null)
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            List<GameObject> created = new List<GameObject>();
            GameObject root = CloneTree(source, map, created);
            root.name = source.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                Component from = pair.Key as Component;
                if (from != null)
                {
                    CopyFields(from, (Component)pair.Value, map);
                }
            }
            root.tr.localPos = position ?? source.tr.position;
            root.tr.localRot = rotation ?? source.tr.rotation;
            bool inScene = templateDepth == 0;
            foreach (GameObject go in created)
            {
                go.inScene = inScene;
                if (!inScene)
                {
                    continue;
                }
                sceneObjects.Add(go);
                foreach (Component c in go.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null)
                    {
                        behaviours.Add(mb);
                    }
                }
            }
            if (inScene)
            {
                foreach (GameObject go in created)
                {
                    if (!go.activeFlag || go.isDestroyed)
                    {
                        continue;
                    }
                    foreach (Component c in go.components.ToArray())
                    {
                        MonoBehaviour mb = c as MonoBehaviour;
                        if (mb != null)
                        {
                            mb.Activate();
                        }
                    }
                }
            }
            return sourceComponent != null ? map[sourceComponent] : root;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map, List<GameObject> created)
        {
            GameObject go = new GameObject(source.name, false);
            created.Add(go);
            go.tag = source.tag;
            go.layer = source.layer;
            go.activeFlag = source.activeFlag;
            map[source] = go;
            map[source.tr] = go.tr;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.isDestroyed)
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.go = go;
                go.components.Add(copy);
                map[c] = copy;
            }
            foreach (Transform child in source.tr.children)
            {
                GameObject childCopy = CloneTree(child.go, map, created);
                childCopy.tr.parentTr = go.tr;
                go.tr.children.Add(childCopy.tr);
            }
            return go;
        }

        private static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            Assembly engine = typeof(Object).Assembly;
            for (Type t = from.GetType(); t != null && t != typeof(Component); t = t.BaseType)
            {
                if (t == typeof(Transform) || t == typeof(MonoBehaviour) || t == typeof(Behaviour))
                {
                    continue;
                }
                bool builtIn = t.Assembly == engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (builtIn || IsSerialized(f))
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
            from.CopyTo(to);
        }

        // Unity's serialization rule: public or [SerializeField], not [NonSerialized], of a serializable type.
        private static bool IsSerialized(FieldInfo f)
        {
            if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false))
            {
                return false;
            }
            if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true))
            {
                return false;
            }
            return IsSerializableType(f.FieldType);
        }

        private static bool IsSerializableType(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            // Arrays and lists of arrays or lists, such as int[][] or List<int[]>, pass this
            // check. Unity does not serialize nested collections, so Instantiate copies such
            // fields here but leaves them at their defaults in Unity.
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                return IsSerializableType(t.GetGenericArguments()[0]);
            }
            if (t.IsInterface || t.IsAbstract || typeof(Delegate).IsAssignableFrom(t) || typeof(IDictionary).IsAssignableFrom(t))
            {
                return false;
            }
            if (t.IsGenericType)
            {
                return false;
            }
            return t.Namespace == "UnityEngine" || t.IsDefined(typeof(SerializableAttribute), false);
        }

        /// <summary>
        /// Fields holding plain serializable classes, and the class elements of arrays and lists,
        /// come back as the same objects, so clone and original share them. Unity's Instantiate
        /// copies them into new instances through serialization. Only references to cloned objects
        /// and components are swapped for their copies.
        /// </summary>
        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object)
            {
                Object mapped;
                return map.TryGetValue((Object)value, out mapped) ? mapped : value;
            }
            Array array = value as Array;
            if (array != null)
            {
                Array copy = (Array)array.Clone();
                if (typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
                {
                    for (int i = 0; i < copy.Length; i++)
                    {
                        copy.SetValue(Remap(copy.GetValue(i), map), i);
                    }
                }
                return copy;
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(Dictionary<,>))
            {
                return Activator.CreateInstance(value.GetType(), value);
            }
            if (value != null && value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>))
            {
                IList copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in (IList)value)
                {
                    copy.Add(Remap(item, map));
                }
                return copy;
            }
            return value;
        }
    }

    public sealed class Time
    {
        private static readonly Stopwatch clock = Stopwatch.StartNew();

        internal static double timeValue;

        public static float time
        {
            get { return (float)timeValue; }
        }

        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float timeScale { get; set; } = 1f;

        public static float realtimeSinceStartup
        {
            get { return (float)clock.Elapsed.TotalSeconds; }
        }

    }

    public sealed class Application
    {
        public static readonly Dictionary<string, Action> LevelBuilders = new Dictionary<string, Action>();
        public static readonly List<string> Levels = new List<string>();

        public static RuntimePlatform platform { get; set; } = RuntimePlatform.WindowsPlayer;
        public static bool isEditor { get; set; }
        public static bool isPlaying { get; set; } = true;
        public static bool isWebPlayer { get; set; }
        /// <summary>
        /// This is English by default whatever the machine's language, unlike Unity, which reports
        /// the operating system's language. Set it to try other languages.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static string loadedLevelName { get; internal set; } = string.Empty;
        public static int loadedLevel { get; internal set; } = -1;

        public static void LoadLevel(string name)
        {
            Engine.RequestLevel(name);
        }

        /// <summary>
        /// An index outside Levels throws ArgumentOutOfRangeException from the list. Unity instead
        /// logs an error that the level is not in the build settings and loads nothing.
        /// </summary>
        public static void LoadLevel(int index)
        {
            Engine.RequestLevel(Levels[index]);
        }

        /// <summary>
        /// This only logs the URL, unlike Unity, which opens it with the system's browser or
        /// handler.
        /// </summary>
        public static void OpenURL(string url)
        {
            Debug.Log("Application.OpenURL: " + url);
        }

        /// <summary>
        /// This quits even when isEditor is set, unlike Unity, where Application.Quit is ignored in
        /// the editor.
        /// </summary>
        public static void Quit()
        {
            Engine.Quit();
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string methodName;
        internal bool done;
        internal object current;
        internal float resumeTime;
        internal int lastFrame;

        internal Coroutine()
        {
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }
}

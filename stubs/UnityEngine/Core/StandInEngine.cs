// Stand-in for the Unity engine's player loop (stand-in only, no Unity counterpart): the registry
// of live objects, MonoBehaviour messages in the engine's order, the frame step, destruction,
// scene loading and the log capture. The start program and the tests drive it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public static class StandInEngine
    {
        internal enum Placement
        {
            KeepWorld,
            KeepLocal,
            Given
        }

        private enum Message
        {
            Awake,
            OnEnable,
            Start,
            Update,
            LateUpdate,
            FixedUpdate,
            OnDisable,
            OnDestroy,
            OnApplicationQuit,
            Count
        }

        private const BindingFlags k_DeclaredInstance = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        private static readonly List<GameObject> s_Objects = new List<GameObject>();
        private static readonly List<MonoBehaviour> s_Behaviours = new List<MonoBehaviour>();
        private static readonly List<KeyValuePair<Object, double>> s_DestroyQueue = new List<KeyValuePair<Object, double>>();
        private static readonly Dictionary<Type, MethodInfo[]> s_MessageCache = new Dictionary<Type, MethodInfo[]>();
        private static readonly Dictionary<string, MethodInfo[]> s_MethodCache = new Dictionary<string, MethodInfo[]>();
        private static readonly List<string> s_Log = new List<string>();
        private static int s_DeadObjects;
        private static bool s_Stepping;
        private static bool s_QuitRequested;
        private static bool s_QuitDelivered;
        private static string s_PendingScene;
        private static string s_ActiveScene = string.Empty;
        private static string s_PersistentDataPath;
        private static List<GameObject> s_SceneRootsToWake;

        // ---- public, stand-in-only entry ----

        /// <summary>Creates a scene's root objects, given the scene name (set by the start program or a test).</summary>
        public static Action<string> SceneLoader { get; set; }

        /// <summary>True once Application.Quit was called.</summary>
        public static bool QuitRequested
        {
            get { return s_QuitRequested; }
        }

        /// <summary>Every line logged through Debug since the last Reset ("Warning: ...", "Error: ..." prefixes).</summary>
        public static IReadOnlyList<string> Log
        {
            get { return s_Log; }
        }

        /// <summary>
        /// Application.persistentDataPath: the GAME_PERSISTENT_DATA_PATH environment variable, else
        /// "persistent" under the working directory; settable (tests give each run its own folder).
        /// </summary>
        public static string PersistentDataPath
        {
            get
            {
                if (string.IsNullOrEmpty(s_PersistentDataPath))
                {
                    string fromEnvironment = Environment.GetEnvironmentVariable("GAME_PERSISTENT_DATA_PATH");
                    s_PersistentDataPath = string.IsNullOrEmpty(fromEnvironment)
                        ? System.IO.Path.Combine(Environment.CurrentDirectory, "persistent")
                        : fromEnvironment;
                }
                System.IO.Directory.CreateDirectory(s_PersistentDataPath);
                return s_PersistentDataPath;
            }
            set
            {
                PlayerPrefs.Flush();
                s_PersistentDataPath = value;
            }
        }

        /// <summary>The name of the scene last loaded.</summary>
        public static string ActiveSceneName
        {
            get { return s_ActiveScene; }
        }

        /// <summary>Every live GameObject in the scene (not destroyed, not a prefab asset), active or not.</summary>
        public static IEnumerable<GameObject> AllObjects
        {
            get
            {
                foreach (GameObject go in s_Objects.ToArray())
                {
                    if (!go.m_Destroyed && !IsAssetTree(go))
                    {
                        yield return go;
                    }
                }
            }
        }

        /// <summary>
        /// Runs one frame: a pending scene load, time advance, FixedUpdate, Start for new
        /// components, Update, invokes and coroutines, LateUpdate, end-of-frame coroutines and the
        /// destroy queue.
        /// </summary>
        public static void Step()
        {
            if (s_Stepping)
            {
                throw new InvalidOperationException("StandInEngine.Step called from inside a frame.");
            }
            s_Stepping = true;
            try
            {
                Compact();
                LoadPendingScene();
                Time.AdvanceFrame();
                ProcessDestroyQueue();

                int fixedSteps = 0;
                while (Time.s_FixedAccumulator >= Time.fixedDeltaTime - 1e-7 && fixedSteps < 5)
                {
                    Time.s_FixedAccumulator -= Time.fixedDeltaTime;
                    Time.s_FixedTime += Time.fixedDeltaTime;
                    Time.s_InFixed = true;
                    try
                    {
                        RunStarts();
                        CallAll(Message.FixedUpdate);
                        Scheduler.RunCoroutines(Scheduler.Phase.Fixed);
                    }
                    finally
                    {
                        Time.s_InFixed = false;
                    }
                    fixedSteps++;
                }
                // Unity has no fixed limit of five steps and bounds catch-up by capping a frame's
                // delta at Time.maximumDeltaTime; here, once five steps have run, any leftover is
                // dropped. For example, with fixedDeltaTime 0.02 and 0.15 accumulated, five steps
                // use 0.10, and the remaining 0.05 is zeroed instead of carried into the next
                // frame.
                if (fixedSteps == 5)
                {
                    Time.s_FixedAccumulator = 0;
                }

                RunStarts();
                CallAll(Message.Update);
                Scheduler.RunInvokes();
                Scheduler.RunCoroutines(Scheduler.Phase.Normal);
                ProcessDestroyQueue();
                CallAll(Message.LateUpdate);
                ProcessDestroyQueue();
                Scheduler.RunCoroutines(Scheduler.Phase.EndOfFrame);
                ProcessDestroyQueue();
                PlayerPrefs.Flush();
                if (s_QuitRequested && !s_QuitDelivered)
                {
                    DeliverQuit();
                }
            }
            finally
            {
                s_Stepping = false;
            }
        }

        /// <summary>
        /// Creates a scene-content root object carrying the components: serialized references get
        /// placeholders, then Awake and OnEnable run as when a scene loads. Roots created while a
        /// scene loads (from SceneLoader) wake together once all of them exist, as in Unity.
        /// </summary>
        public static GameObject CreateSceneObject(string name, params Type[] components)
        {
            GameObject go = new GameObject(name, true, true);
            foreach (Type type in components)
            {
                AddComponent(go, type, true);
            }
            if (s_SceneRootsToWake != null)
            {
                s_SceneRootsToWake.Add(go);
                return go;
            }
            go.m_Held = false;
            ActivateTree(go);
            return go;
        }

        /// <summary>
        /// Destroys every object (DontDestroyOnLoad ones and cached prefabs too, with OnDisable and
        /// OnDestroy), clears coroutines, invokes, time, the quit flag, the log and the asset caches.
        /// The persistent data path and SceneLoader are kept.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null)
                {
                    DestroyGameObject(go);
                }
            }
            s_Objects.Clear();
            s_Behaviours.Clear();
            s_DestroyQueue.Clear();
            s_DeadObjects = 0;
            Scheduler.Clear();
            Time.Reset();
            Resources.ClearCache();
            PlayerPrefs.Flush();
            PlayerPrefs.Unload();
            s_QuitRequested = false;
            s_QuitDelivered = false;
            s_PendingScene = null;
            s_ActiveScene = string.Empty;
            s_Log.Clear();
        }

        // ---- log ----

        internal static void WriteLog(string level, string message)
        {
            string line = level == "Log" ? message : level + ": " + message;
            s_Log.Add(line);
            Console.WriteLine(line);
        }

        // ---- registry ----

        internal static void RegisterObject(GameObject go)
        {
            s_Objects.Add(go);
        }

        private static bool IsAssetTree(GameObject go)
        {
            for (Transform t = go.m_Transform; t != null; t = t.m_Parent)
            {
                if (t.m_GameObject.m_IsAsset)
                {
                    return true;
                }
            }
            return false;
        }

        internal static int RootIndex(GameObject go)
        {
            int index = 0;
            foreach (GameObject other in s_Objects)
            {
                if (ReferenceEquals(other, go))
                {
                    return index;
                }
                if (!other.m_Destroyed && other.m_Transform.m_Parent == null && !other.m_IsAsset)
                {
                    index++;
                }
            }
            return -1;
        }

        private static void Compact()
        {
            if (s_DeadObjects > 256)
            {
                s_Objects.RemoveAll(go => go.m_Destroyed);
                s_DeadObjects = 0;
            }
            s_Behaviours.RemoveAll(mb => mb.m_Destroyed);
        }

        internal static IEnumerable<Object> FindObjects(Type type)
        {
            bool wantObjects = type == typeof(GameObject) || type == typeof(Object);
            bool wantComponents = typeof(Component).IsAssignableFrom(type) || type.IsInterface || type == typeof(Object);
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (go.m_Destroyed || !go.activeInHierarchy)
                {
                    continue;
                }
                if (wantObjects)
                {
                    yield return go;
                }
                if (wantComponents)
                {
                    foreach (Component c in go.m_Components.ToArray())
                    {
                        if (!c.m_Destroyed && type.IsInstanceOfType(c))
                        {
                            yield return c;
                        }
                    }
                }
            }
        }

        internal static void MarkDontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject;
            if (ReferenceEquals(go, null) && target is Component)
            {
                go = ((Component)target).m_GameObject;
            }
            if (!ReferenceEquals(go, null))
            {
                go.m_Transform.root.m_GameObject.m_DontDestroyOnLoad = true;
            }
        }

        // ---- messages ----

        private static MethodInfo GetMessage(MonoBehaviour mb, Message message)
        {
            Type type = mb.GetType();
            MethodInfo[] methods;
            if (!s_MessageCache.TryGetValue(type, out methods))
            {
                methods = new MethodInfo[(int)Message.Count];
                for (int i = 0; i < methods.Length; i++)
                {
                    methods[i] = FindParameterless(type, ((Message)i).ToString());
                }
                s_MessageCache[type] = methods;
            }
            return methods[(int)message];
        }

        private static MethodInfo FindParameterless(Type type, string name)
        {
            for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo m in t.GetMethods(k_DeclaredInstance))
                {
                    if (m.Name == name && m.GetParameters().Length == 0 && !m.IsGenericMethodDefinition)
                    {
                        return m;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// A method found by name as SendMessage/Invoke/StartCoroutine(string) do: any visibility,
        /// most derived first, taking nothing or one argument that fits the value.
        /// </summary>
        internal static MethodInfo FindMethod(Type type, string name, object value)
        {
            string key = type.AssemblyQualifiedName + "|" + name;
            MethodInfo[] candidates;
            if (!s_MethodCache.TryGetValue(key, out candidates))
            {
                List<MethodInfo> found = new List<MethodInfo>();
                for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(k_DeclaredInstance))
                    {
                        if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition)
                        {
                            found.Add(m);
                        }
                    }
                }
                candidates = found.ToArray();
                s_MethodCache[key] = candidates;
            }
            MethodInfo withoutArgument = null;
            foreach (MethodInfo m in candidates)
            {
                ParameterInfo[] parameters = m.GetParameters();
                if (parameters.Length == 0)
                {
                    if (withoutArgument == null)
                    {
                        withoutArgument = m;
                    }
                }
                else if (value != null && parameters[0].ParameterType.IsInstanceOfType(value))
                {
                    return m;
                }
            }
            if (withoutArgument != null)
            {
                return withoutArgument;
            }
            foreach (MethodInfo m in candidates)
            {
                if (m.GetParameters().Length == 1 && value == null)
                {
                    return m;
                }
            }
            return null;
        }

        /// <summary>Calls a script method; an exception is logged and the frame goes on, as in Unity.</summary>
        internal static object Call(MethodInfo method, object target, object[] args)
        {
            try
            {
                return method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e);
                return null;
            }
        }

        /// <summary>The argument list for a method found by FindMethod (a missing value-type argument is its default).</summary>
        internal static object[] ArgumentsFor(MethodInfo method, object value)
        {
            ParameterInfo[] parameters = method.GetParameters();
            if (parameters.Length == 0)
            {
                return null;
            }
            Type p = parameters[0].ParameterType;
            return new object[] { value ?? (p.IsValueType ? Activator.CreateInstance(p) : null) };
        }

        private static void Send(MonoBehaviour mb, Message message)
        {
            MethodInfo method = GetMessage(mb, message);
            if (method != null)
            {
                object result = Call(method, mb, null);
                if (message == Message.Start && result is IEnumerator routine)
                {
                    Scheduler.Start(mb, routine, null);
                }
            }
        }

        private static void CallAll(Message message)
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && mb.m_Started && !mb.m_Destroyed)
                {
                    Send(mb, message);
                }
            }
        }

        private static void RunStarts()
        {
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Started && !mb.m_Destroyed)
                {
                    mb.m_Started = true;
                    Send(mb, Message.Start);
                }
            }
        }

        internal static void SendMessage(GameObject go, string methodName, object value, bool hasValue)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            bool received = false;
            foreach (Component c in go.m_Components.ToArray())
            {
                MonoBehaviour mb = c as MonoBehaviour;
                if (mb == null || mb.m_Destroyed)
                {
                    continue;
                }
                MethodInfo method = FindMethod(mb.GetType(), methodName, value);
                if (method != null)
                {
                    received = true;
                    Call(method, mb, ArgumentsFor(method, value));
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        private static void DeliverQuit()
        {
            s_QuitDelivered = true;
            foreach (MonoBehaviour mb in s_Behaviours.ToArray())
            {
                if (mb.m_Live && !mb.m_Destroyed)
                {
                    Send(mb, Message.OnApplicationQuit);
                }
            }
            PlayerPrefs.Flush();
        }

        internal static void RequestQuit()
        {
            // Unity's Application.Quit shuts the player down; here it only raises QuitRequested
            // and sends OnApplicationQuit, at once when called outside a frame, else at the end of
            // the current Step, and the program keeps running.
            s_QuitRequested = true;
            if (!s_Stepping && !s_QuitDelivered)
            {
                DeliverQuit();
            }
        }

        // ---- lifecycle ----

        private static void BecameActive(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null || mb.m_Destroyed)
            {
                return;
            }
            if (!mb.m_Awoken)
            {
                mb.m_Awoken = true;
                s_Behaviours.Add(mb);
                Send(mb, Message.Awake);
            }
            if (mb.m_Enabled && !mb.m_Live && !mb.m_Destroyed && mb.m_GameObject.activeInHierarchy)
            {
                mb.m_Live = true;
                Send(mb, Message.OnEnable);
            }
        }

        private static void BecameInactive(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb == null)
            {
                return;
            }
            Scheduler.StopAll(mb);
            if (mb.m_Live)
            {
                mb.m_Live = false;
                Send(mb, Message.OnDisable);
            }
        }

        /// <summary>Awake/OnEnable for every component of the tree that is now active, parents first.</summary>
        internal static void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy)
            {
                return;
            }
            foreach (Component c in go.m_Components.ToArray())
            {
                if (!go.activeInHierarchy)
                {
                    return;
                }
                BecameActive(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    ActivateTree(child.m_GameObject);
                }
            }
        }

        private static void DeactivateTree(GameObject go)
        {
            foreach (Component c in go.m_Components.ToArray())
            {
                BecameInactive(c);
            }
            foreach (Transform child in go.m_Transform.m_Children.ToArray())
            {
                if (child.m_GameObject.m_ActiveSelf)
                {
                    DeactivateTree(child.m_GameObject);
                }
            }
        }

        internal static void ActiveChanged(GameObject go, bool wasActive)
        {
            bool isActive = go.activeInHierarchy;
            if (!wasActive && isActive)
            {
                ActivateTree(go);
            }
            else if (wasActive && !isActive)
            {
                DeactivateTree(go);
            }
        }

        internal static void HierarchyChanged(GameObject go, bool wasActive)
        {
            ActiveChanged(go, wasActive);
        }

        internal static void EnabledChanged(Behaviour behaviour)
        {
            MonoBehaviour mb = behaviour as MonoBehaviour;
            if (mb == null || mb.m_Destroyed || !mb.m_Awoken || !mb.m_GameObject.activeInHierarchy)
            {
                return;
            }
            if (mb.m_Enabled && !mb.m_Live)
            {
                mb.m_Live = true;
                Send(mb, Message.OnEnable);
            }
            else if (!mb.m_Enabled && mb.m_Live)
            {
                mb.m_Live = false;
                Send(mb, Message.OnDisable);
            }
        }

        // ---- components ----

        internal static Component FindComponent(GameObject go, Type type)
        {
            foreach (Component c in go.m_Components)
            {
                if (type.IsInstanceOfType(c) && !c.m_Destroyed)
                {
                    return c;
                }
            }
            return null;
        }

        /// <summary>
        /// Adds a component: its required components first, then (for content) placeholders in its
        /// serialized references, then Awake/OnEnable if the object is alive.
        /// </summary>
        internal static Component AddComponent(GameObject go, Type type, bool content)
        {
            if (type == null || !typeof(Component).IsAssignableFrom(type) || type.IsAbstract || type.ContainsGenericParameters)
            {
                Debug.LogError("AddComponent asking for invalid type " + (type == null ? "null" : type.FullName));
                return null;
            }
            if (go.m_Destroyed)
            {
                return null;
            }
            if (type == typeof(Transform))
            {
                return go.m_Transform;
            }
            if (type == typeof(RectTransform))
            {
                if (!(go.m_Transform is RectTransform))
                {
                    ReplaceTransform(go);
                }
                return go.m_Transform;
            }
            foreach (RequireComponent require in type.GetCustomAttributes(typeof(RequireComponent), true))
            {
                Type required = require.requiredType;
                if (required != null && typeof(Component).IsAssignableFrom(required) && !required.IsAbstract && FindComponent(go, required) == null)
                {
                    AddComponent(go, required, content);
                }
            }
            Component component = (Component)Activator.CreateInstance(type, true);
            component.m_GameObject = go;
            go.m_Components.Add(component);
            if (content)
            {
                Content.FillPlaceholders(component);
            }
            if (go.activeInHierarchy)
            {
                BecameActive(component);
            }
            return component;
        }

        private static void ReplaceTransform(GameObject go)
        {
            Transform old = go.m_Transform;
            RectTransform rect = new RectTransform();
            rect.m_GameObject = go;
            rect.m_Parent = old.m_Parent;
            if (old.m_Parent != null)
            {
                List<Transform> siblings = old.m_Parent.m_Children;
                siblings[siblings.IndexOf(old)] = rect;
            }
            foreach (Transform child in old.m_Children)
            {
                child.m_Parent = rect;
                rect.m_Children.Add(child);
            }
            old.m_Children.Clear();
            rect.CopyLocalFrom(old);
            go.m_Components[go.m_Components.IndexOf(old)] = rect;
            go.m_Transform = rect;
            old.m_Destroyed = true;
        }

        /// <summary>
        /// On scene or prefab content, a missing engine component (one defined by the stand-ins) is
        /// made on request, as the prefab's sibling component; the game's own scripts never are.
        /// </summary>
        internal static Component MakeMissingContentComponent(GameObject go, Type type)
        {
            // Unity never adds a component when one is looked up; here engine-defined types, but
            // not Transform kinds, abstract types or types without a parameterless constructor,
            // are created on content objects, while non-content objects get null as in Unity.
            if (!go.m_IsContent || go.m_Destroyed || !IsEngineComponentType(type))
            {
                return null;
            }
            return AddComponent(go, type, true);
        }

        internal static bool IsEngineComponentType(Type type)
        {
            return type.Assembly == typeof(Object).Assembly
                && typeof(Component).IsAssignableFrom(type)
                && !type.IsAbstract
                && !type.ContainsGenericParameters
                && type != typeof(Component)
                && type != typeof(Behaviour)
                && type != typeof(MonoBehaviour)
                && !typeof(Transform).IsAssignableFrom(type)
                && type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null;
        }

        // ---- destruction ----

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            double due = delay <= 0f ? double.NegativeInfinity : Time.s_Time + delay;
            s_DestroyQueue.Add(new KeyValuePair<Object, double>(obj, due));
        }

        private static void ProcessDestroyQueue()
        {
            while (true)
            {
                int index = s_DestroyQueue.FindIndex(entry => entry.Value <= Time.s_Time + 1e-6);
                if (index < 0)
                {
                    return;
                }
                Object obj = s_DestroyQueue[index].Key;
                s_DestroyQueue.RemoveAt(index);
                DestroyNow(obj);
            }
        }

        internal static void DestroyNow(Object obj)
        {
            if (ReferenceEquals(obj, null) || obj.m_Destroyed)
            {
                return;
            }
            if (obj is GameObject)
            {
                DestroyGameObject((GameObject)obj);
            }
            else if (obj is Transform)
            {
                Debug.LogError("Destroying the transform component is not allowed; destroy the GameObject instead.");
            }
            else if (obj is Component)
            {
                DestroyComponent((Component)obj);
            }
            else
            {
                obj.m_Destroyed = true;
            }
        }

        private static void CollectTree(GameObject go, List<GameObject> into)
        {
            into.Add(go);
            foreach (Transform child in go.m_Transform.m_Children)
            {
                CollectTree(child.m_GameObject, into);
            }
        }

        private static void DestroyGameObject(GameObject go)
        {
            if (go.m_Destroyed || go.m_Dying)
            {
                return;
            }
            List<GameObject> tree = new List<GameObject>();
            CollectTree(go, tree);
            foreach (GameObject g in tree)
            {
                g.m_Dying = true;
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    BecameInactive(c);
                }
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (mb != null && mb.m_Awoken && !mb.m_Destroyed)
                    {
                        Send(mb, Message.OnDestroy);
                    }
                }
            }
            Transform parent = go.m_Transform.m_Parent;
            if (parent != null)
            {
                parent.m_Children.Remove(go.m_Transform);
            }
            foreach (GameObject g in tree)
            {
                foreach (Component c in g.m_Components)
                {
                    if (c is MonoBehaviour)
                    {
                        Scheduler.Forget((MonoBehaviour)c);
                    }
                    c.m_Destroyed = true;
                }
                g.m_Destroyed = true;
                s_DeadObjects++;
            }
        }

        private static void DestroyComponent(Component c)
        {
            MonoBehaviour mb = c as MonoBehaviour;
            if (mb != null)
            {
                BecameInactive(mb);
                if (mb.m_Awoken && !mb.m_Destroyed)
                {
                    Send(mb, Message.OnDestroy);
                }
                Scheduler.Forget(mb);
            }
            c.m_Destroyed = true;
            c.m_GameObject.m_Components.Remove(c);
        }

        // ---- instantiate ----

        internal static Object Clone(Object original, Transform parent, Placement placement, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null) || original.m_Destroyed)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (ReferenceEquals(source, null) && original is Component)
            {
                source = ((Component)original).m_GameObject;
            }
            if (ReferenceEquals(source, null))
            {
                Object asset = original.CloneAsset();
                asset.name = original.name + "(Clone)";
                return asset;
            }

            Vector3 worldPosition = source.m_Transform.position;
            Quaternion worldRotation = source.m_Transform.rotation;
            Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy = Content.CopyTree(source, map);
            copy.name = source.name + "(Clone)";
            copy.m_Held = true;
            Content.CopyFields(map);

            Transform t = copy.m_Transform;
            if (parent != null)
            {
                t.m_Parent = parent;
                parent.m_Children.Add(t);
            }
            if (placement == Placement.KeepWorld)
            {
                t.rotation = worldRotation;
                t.position = worldPosition;
            }
            else if (placement == Placement.Given)
            {
                t.rotation = rotation;
                t.position = position;
            }
            copy.m_Held = false;
            ActivateTree(copy);
            return original is GameObject ? copy : map[original];
        }

        // ---- scenes ----

        internal static void RequestSceneLoad(string sceneName)
        {
            s_PendingScene = sceneName;
        }

        private static void LoadPendingScene()
        {
            if (s_PendingScene == null)
            {
                return;
            }
            string sceneName = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_IsAsset && !go.m_DontDestroyOnLoad)
                {
                    DestroyGameObject(go);
                }
            }
            s_ActiveScene = sceneName;
            Time.s_LevelLoadTime = Time.s_Time;
            Action<string> loader = SceneLoader;
            if (loader != null)
            {
                s_SceneRootsToWake = new List<GameObject>();
                try
                {
                    loader(sceneName);
                }
                finally
                {
                    List<GameObject> roots = s_SceneRootsToWake;
                    s_SceneRootsToWake = null;
                    foreach (GameObject root in roots)
                    {
                        root.m_Held = false;
                    }
                    foreach (GameObject root in roots)
                    {
                        ActivateTree(root);
                    }
                }
            }
        }
    }
}

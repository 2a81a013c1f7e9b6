// Stand-in for the Unity engine's player loop, and the host API through which the player plays the
// engine's part: it registers and loads scenes, runs frames (Start, Update, coroutines, visibility
// messages, destruction), passes the mouse in, and clones objects for Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const int FramesPerSecond = 30;

        static readonly List<GameObject> objects = new List<GameObject>();
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<(Object target, float time)> doomed = new List<(Object, float)>();
        static readonly List<(string name, Action build)> scenes = new List<(string, Action)>();
        static readonly Dictionary<Renderer, bool> seen = new Dictionary<Renderer, bool>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static int building;
        static bool inFrame;
        static string levelToLoad;

        public static int frameCount { get; private set; }
        public static int loadedLevel { get; private set; } = -1;
        public static bool quitRequested { get; set; }
        public static Vector3 mousePosition { get; private set; }
        public static bool mouseHeld { get; private set; }
        public static bool mouseDown { get; private set; }
        public static bool internetReachable = true;

        /// <summary>Forgets every object, coroutine and scene, and restarts the clock.</summary>
        public static void Reset()
        {
            objects.Clear(); coroutines.Clear(); doomed.Clear(); scenes.Clear(); seen.Clear();
            frameCount = 0; loadedLevel = -1; quitRequested = false; levelToLoad = null; inFrame = false; building = 0;
            mouseHeld = mouseDown = false; internetReachable = true;
        }

        public static void RegisterScene(string name, Action build) => scenes.Add((name, build));
        public static string SceneName(int index) => index >= 0 && index < scenes.Count ? scenes[index].name : null;

        /// <summary>Unloads the scene (keeping DontDestroyOnLoad roots), builds the named one and wakes it.</summary>
        public static void LoadScene(string name)
        {
            int index = scenes.FindIndex(s => s.name == name);
            if (index < 0) throw new ArgumentException("No scene named " + name);
            foreach (GameObject go in objects.ToList())
                if (go.transform.parent == null && !go.keepOnLoad) DestroyNow(go);
            loadedLevel = index;
            Build(scenes[index].build);
        }

        /// <summary>Runs build with waking held back, then wakes what it made, as a scene wakes on load.</summary>
        public static void Build(Action build)
        {
            building++;
            try { build(); }
            finally { building--; }
            if (building == 0)
                foreach (GameObject go in objects.ToList())
                    if (go.activeInHierarchy) Wake(go, false);
        }

        internal static void RequestLoad(string name)
        {
            if (inFrame) levelToLoad = name;
            else LoadScene(name);
        }

        /// <summary>One frame: Start, Update, coroutines, end of frame, visibility, destruction, a pending load.</summary>
        public static void Frame()
        {
            inFrame = true;
            frameCount++;
            var behaviours = Behaviours().ToList();
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.started || !mb.isActiveAndEnabled) continue;
                mb.started = true;
                if (Send(mb, "Start") is IEnumerator routine) StartCoroutine(mb, routine);
            }
            // Only Start and Update are sent each frame; there is no LateUpdate or FixedUpdate
            // message, unlike Unity's loop.
            foreach (MonoBehaviour mb in behaviours)
                if (mb.started && !mb.destroyed && mb.isActiveAndEnabled) Send(mb, "Update");
            foreach (Coroutine co in coroutines.ToList())
                if (!(co.waitingOn is WaitForEndOfFrame) && Ready(co)) Step(co);
            foreach (Coroutine co in coroutines.ToList())
                if (co.waitingOn is WaitForEndOfFrame && co.readyFrame <= frameCount) Step(co);
            CheckVisibility();
            foreach (var entry in doomed.ToList())
                if (entry.time <= time + 1e-4f)
                {
                    doomed.Remove(entry);
                    DestroyNow(entry.target);
                }
            mouseDown = false;
            inFrame = false;
            if (levelToLoad != null)
            {
                string name = levelToLoad;
                levelToLoad = null;
                LoadScene(name);
            }
        }

        public static void Run(float seconds)
        {
            int frames = (int)Math.Round(seconds * FramesPerSecond);
            for (int i = 0; i < frames && !quitRequested; i++) Frame();
        }

        /// <summary>Presses the mouse at a screen pixel for one frame and releases it the next.</summary>
        public static void Tap(float x, float y)
        {
            mousePosition = new Vector3(x, y, 0);
            mouseHeld = mouseDown = true;
            Frame();
            mouseHeld = false;
            Frame();
        }

        /// <summary>
        /// Time advances only with frameCount, at a fixed thirtieth of a second per frame, rather
        /// than with the wall clock as in Unity.
        /// </summary>
        internal static float time => frameCount / (float)FramesPerSecond;

        public static IEnumerable<GameObject> Roots() => objects.Where(go => go.transform.parent == null && go.activeInHierarchy).ToList();

        internal static GameObject Find(string name) => objects.FirstOrDefault(go => go.name == name && go.activeInHierarchy);

        internal static IEnumerable<T> All<T>() where T : Component => objects.ToList().SelectMany(go => go.components.OfType<T>()).Where(c => !c.destroyed);

        static IEnumerable<MonoBehaviour> Behaviours() => All<MonoBehaviour>().Where(mb => mb.awoken);

        internal static void Register(GameObject go) => objects.Add(go);

        internal static void Added(Component component)
        {
            // As a scene or prefab holds them, serialized lists, arrays and strings are never null.
            foreach (FieldInfo f in SerializedFields(component.GetType()))
                if (f.GetValue(component) == null && (f.FieldType.IsArray || f.FieldType == typeof(string) || f.FieldType.IsGenericType))
                    f.SetValue(component, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : f.FieldType == typeof(string) ? string.Empty : Activator.CreateInstance(f.FieldType));
            if (building == 0 && component is MonoBehaviour mb && component.gameObject.activeInHierarchy) WakeOne(mb);
        }

        internal static void ActiveChanged(GameObject go, bool before)
        {
            bool after = go.activeInHierarchy;
            if (after && !before) Wake(go, true);
            else if (before && !after) Sleep(go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (!mb.awoken || !mb.gameObject.activeInHierarchy) return;
            Send(mb, mb.enabled ? "OnEnable" : "OnDisable");
        }

        static void Wake(GameObject go, bool deep)
        {
            if (building > 0) return;
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList()) WakeOne(mb);
            if (!deep) return;
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Wake(child.gameObject, true);
        }

        static void WakeOne(MonoBehaviour mb)
        {
            if (mb.destroyed || !mb.gameObject.activeInHierarchy) return;
            if (!mb.awoken)
            {
                mb.awoken = true;
                Send(mb, "Awake");
            }
            if (mb.enabled && mb.gameObject.activeInHierarchy) Send(mb, "OnEnable");
        }

        static void Sleep(GameObject go)
        {
            foreach (MonoBehaviour mb in go.components.OfType<MonoBehaviour>().ToList())
            {
                if (mb.awoken && mb.enabled) Send(mb, "OnDisable");
                StopCoroutines(mb);
            }
            foreach (Transform child in go.transform.children.ToList())
                if (child.gameObject.activeSelf) Sleep(child.gameObject);
        }

        /// <summary>Calls the named message if the script has it, logging what it throws.</summary>
        internal static object Send(Component target, string message)
        {
            MethodInfo method = Message(target.GetType(), message);
            if (method == null) return null;
            try { return method.Invoke(target, null); }
            catch (TargetInvocationException e) { Log(e.InnerException); return null; }
        }

        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, Type.EmptyTypes, null);
            return messages[(type, name)] = found;
        }

        /// <summary>What a script throws is logged and the engine goes on, as Unity does.</summary>
        static void Log(Exception e)
        {
            Console.WriteLine(e.GetType().Name + ": " + e.Message + Environment.NewLine + e.StackTrace);
        }

        // ---- Coroutines ----

        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.Log("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine { owner = owner };
            co.stack.Push(routine);
            coroutines.Add(co);
            Step(co);
            return co;
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (Coroutine co in coroutines.Where(c => ReferenceEquals(c.owner, owner)).ToList()) Finish(co);
        }

        static void Finish(Coroutine co)
        {
            co.done = true;
            coroutines.Remove(co);
        }

        static bool Ready(Coroutine co)
        {
            switch (co.waitingOn)
            {
                case WaitForSeconds _: return co.readyFrame <= frameCount && co.readyTime <= time + 1e-4f;
                case Coroutine inner: return inner.done;
                case WWW www: return www.isDone;
                default: return co.readyFrame <= frameCount;
            }
        }

        /// <summary>Runs the routine to its next yield; a yielded IEnumerator runs nested in it.</summary>
        static void Step(Coroutine co)
        {
            while (!co.done)
            {
                IEnumerator top = co.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) { Log(e); Finish(co); return; }
                if (co.done) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0) { Finish(co); return; }
                    continue;
                }
                object current = top.Current;
                if (current is IEnumerator nested) { co.stack.Push(nested); continue; }
                co.waitingOn = current;
                co.readyFrame = current is WaitForEndOfFrame && inFrame ? frameCount : frameCount + 1;
                if (current is WaitForSeconds wait) co.readyTime = time + wait.seconds;
                return;
            }
        }

        // ---- Destruction ----

        internal static void Destroy(Object obj, float delay)
        {
            if (obj == null) return;
            doomed.Add((obj, time + delay));
        }

        /// <summary>
        /// No OnDestroy message is sent to the scripts being destroyed, unlike Unity; they receive
        /// only OnDisable through Sleep.
        /// </summary>
        static void DestroyNow(Object obj, bool sleep = true)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                if (sleep && go.activeInHierarchy) Sleep(go);
                foreach (Transform child in go.transform.children.ToList()) DestroyNow(child.gameObject, false);
                foreach (Component c in go.components.ToList()) DestroyNow(c);
                go.transform.parentTransform?.children.Remove(go.transform);
                go.transform.parentTransform = null;
                objects.Remove(go);
            }
            else if (obj is Component c)
            {
                if (c is MonoBehaviour mb) StopCoroutines(mb);
                if (c is Renderer r) seen.Remove(r);
                if (!(c is Transform)) c.gameObject.components.Remove(c);
            }
            obj.destroyed = true;
        }

        // ---- Visibility ----

        static void CheckVisibility()
        {
            // Here a renderer counts as visible when it is enabled and in an active hierarchy,
            // with no camera consulted; in Unity it is visible only while some camera renders it.
            foreach (Renderer r in All<Renderer>().ToList())
            {
                bool visible = r.enabled && r.gameObject.activeInHierarchy;
                seen.TryGetValue(r, out bool was);
                if (visible == was) continue;
                seen[r] = visible;
                foreach (MonoBehaviour mb in r.gameObject.components.OfType<MonoBehaviour>().ToList())
                    Send(mb, visible ? "OnBecameVisible" : "OnBecameInvisible");
            }
        }

        // ---- Instantiate ----

        /// <summary>
        /// A deep copy of the object, its children and components. Fields that point inside the copied
        /// tree point at the copies; the engine's own components copy every field, scripts their public ones.
        /// </summary>
        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation)
        {
            GameObject source = original is Component c ? c.gameObject : original as GameObject;
            if (source == null) throw new ArgumentException("Only objects and components can be cloned");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject copy;
            building++;
            try
            {
                copy = CopyTree(source, map);
                foreach (var pair in map.ToList())
                    if (pair.Key is Component from) CopyFields(from, (Component)pair.Value, map);
            }
            finally { building--; }
            copy.name = source.name + "(Clone)";
            copy.transform.localPosition = position ?? source.transform.position;
            copy.transform.localRotation = rotation ?? source.transform.rotation;
            if (building == 0 && copy.activeInHierarchy) Wake(copy, true);
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name, source.transform is RectTransform ? new[] { typeof(RectTransform) } : Type.EmptyTypes);
            if (!source.activeSelf) copy.SetActive(false);
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components)
                if (!(c is Transform) && !c.destroyed)
                    map[c] = copy.AddComponent(c.GetType());
            foreach (Transform child in source.transform.children)
            {
                GameObject childCopy = CopyTree(child.gameObject, map);
                childCopy.transform.parentTransform = copy.transform;
                copy.transform.children.Add(childCopy.transform);
            }
            return copy;
        }

        static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in SerializedFields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), map));
        }

        /// <summary>The fields Unity would serialize: every field of its own components, the public ones of scripts.</summary>
        static IEnumerable<FieldInfo> SerializedFields(Type type)
        {
            // Private script fields marked SerializeField are left out here, though Unity
            // serializes and copies them. Fields of a plain class type are also left out and keep
            // their constructed value, where Unity copies a class marked Serializable into the
            // clone.
            for (Type t = type; t != typeof(Object); t = t.BaseType)
            {
                bool engine = t.Namespace != null && (t.Namespace.StartsWith("UnityEngine") || t.Namespace.StartsWith("Spine"));
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (engine || f.IsPublic) && Copyable(f.FieldType))
                        yield return f;
            }
        }

        static bool Copyable(Type type) =>
            type.IsValueType || type == typeof(string) || typeof(Object).IsAssignableFrom(type) ||
            (type.IsArray && Copyable(type.GetElementType())) ||
            (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) && Copyable(type.GetGenericArguments()[0]));

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o: return map.TryGetValue(o, out Object mapped) ? mapped : o;
                case Array array:
                    var arrayCopy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(CopyValue(array.GetValue(i), map), i);
                    return arrayCopy;
                case IList list:
                    var listCopy = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list) listCopy.Add(CopyValue(item, map));
                    return listCopy;
                default: return value;
            }
        }
    }
}

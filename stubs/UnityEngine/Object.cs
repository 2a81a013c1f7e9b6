// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component, Transform,
// Behaviour, MonoBehaviour, coroutines, Debug): names, the parent/child hierarchy, activation,
// components and messages with Unity's meaning. The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string objectName = string.Empty;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get => objectName; set => objectName = value; }

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;

        /// <summary>False once destroyed, as Unity's test is.</summary>
        public static implicit operator bool(Object o) => !IsNull(o);
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Engine.Clone(original, position, rotation);

        /// <summary>Takes effect at the end of the frame, or after t seconds of game time.</summary>
        public static void Destroy(Object obj, float t = 0f) => Engine.Destroy(obj, t);

        /// <summary>Keeps a root object, and everything under it, when another scene loads.</summary>
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target is Component c ? c.gameObject : target as GameObject;
            // This stub sets the flag on a child object as well, while Unity ignores
            // DontDestroyOnLoad on an object that has a parent and only logs a warning.
            if (go != null) go.keepOnLoad = true;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool keepOnLoad;
        bool active = true;

        public Transform transform { get; private set; }

        /// <summary>With RectTransform among the types, that is the object's transform, as on a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            this.components.Add(transform);
            Engine.Register(this);
            foreach (Type type in components)
                if (type != typeof(RectTransform)) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool before = activeInHierarchy;
            active = value;
            Engine.ActiveChanged(this, before);
        }

        public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
        public Component GetComponent(Type type) => components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        public T[] GetComponents<T>() => components.Where(c => !c.destroyed).OfType<T>().ToArray();

        /// <summary>Depth first, on active objects only.</summary>
        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy) return default;
            Component own = GetComponent(typeof(T));
            if (own != null) return (T)(object)own;
            for (int i = 0; i < transform.childCount; i++)
            {
                T found = transform.GetChild(i).gameObject.GetComponentInChildren<T>();
                if (found != null) return found;
            }
            return default;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            Engine.Added(component);
            return component;
        }

        /// <summary>The first active object of that name.</summary>
        public static GameObject Find(string name) => Engine.Find(name);
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject { get => owner; internal set => owner = value; }
        public Transform transform => owner.transform;
        public override string name { get => owner.name; set => owner.name = value; }

        public T GetComponent<T>() => owner.GetComponent<T>();
        public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get => parentTransform; set => SetParent(value, true); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>The direct child of that name, or null.</summary>
        public Transform Find(string name) => children.FirstOrDefault(c => c.name == name);
        /// <summary>
        /// Unity's Transform.Find also follows a path such as "Panel/Button" down the hierarchy;
        /// here a name with slashes is compared whole against the direct children only, so such a
        /// path gives null unless one child bears that exact name.
        /// </summary>
        public Transform FindChild(string name) => Find(name);

        public Vector3 position
        {
            get => parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition);
            set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
            set => localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value;
        }

        public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }

        public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);

        public Vector3 TransformPoint(Vector3 p)
        {
            Vector3 inParent = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentTransform == null ? inParent : parentTransform.TransformPoint(inParent);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint(p);
            Vector3 v = Quaternion.Inverse(localRotation) * (inParent - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }

        /// <summary>With worldPositionStays the object keeps its place, turn and size in the world.</summary>
        public void SetParent(Transform newParent, bool worldPositionStays)
        {
            if (ReferenceEquals(newParent, parentTransform)) return;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            bool before = gameObject.activeInHierarchy;
            parentTransform?.children.Remove(this);
            parentTransform = newParent;
            newParent?.children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                Vector3 parentScale = newParent == null ? Vector3.one : newParent.lossyScale;
                localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }
            Engine.ActiveChanged(gameObject, before);
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get => isEnabled;
            set
            {
                if (isEnabled == value) return;
                isEnabled = value;
                if (this is MonoBehaviour mb) Engine.EnabledChanged(mb);
            }
        }

        public bool isActiveAndEnabled => isEnabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken;
        [NonSerialized] internal bool started;

        /// <summary>Runs at once up to its first yield; refused, as in Unity, on an inactive object.</summary>
        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
        public void StopAllCoroutines() => Engine.StopCoroutines(this);
        public static void print(object message) => Debug.Log(message);
    }

    public class YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingOn;
        internal int readyFrame;
        internal float readyTime;
        internal bool done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute { }

    public static class Debug
    {
        /// <summary>
        /// Console.WriteLine prints an empty line for a null message, whereas Unity's Debug.Log
        /// prints "Null" and adds a stack trace to each entry.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }
}

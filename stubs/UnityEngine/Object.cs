// Stand-in for Unity (not Unity itself): Object, GameObject, Component, MonoBehaviour and the
// serialization attributes, with only what the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        string objectName = "";
        public virtual string name { get => objectName; set => objectName = value; }

        internal Object ShallowCopy() => (Object)MemberwiseClone();

        // Unity's null: a destroyed object equals null and is false.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o == null);

        public static T Instantiate<T>(T original) where T : Object => Host.Clone(original, null, Quaternion.identity);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Host.Clone(original, position, rotation);
        public static void Destroy(Object obj) => Host.destroyQueue.Add(obj);

        public static T FindObjectOfType<T>() where T : Object => Host.Find<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.Find<T>().ToArray();
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool active = true;
        internal bool asset;
        public string tag = "Untagged";
        public int layer;
        public Transform transform { get; }

        /// <summary>
        /// With no name given the object is called GameObject here, whereas Unity names it New Game
        /// Object.
        /// </summary>
        public GameObject(string name = "GameObject", params Type[] components)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            this.components.Add(transform);
            Host.objects.Add(this);
            foreach (var type in components) AddComponent(type);
        }

        public bool activeSelf => active;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
        // Active, in the scene (not a prefab asset) and not destroyed.
        internal bool Live
        {
            get
            {
                for (var t = transform; ; t = t.parent)
                {
                    if (!t.gameObject.active || t.gameObject.destroyed) return false;
                    if (t.parent == null) return !t.gameObject.asset;
                }
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (!value) Host.StopCoroutinesUnder(this);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            Host.FillDefaults(component, 0);
            components.Add(component);
            if (component is MonoBehaviour || component is Animator) Host.pendingStart.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
                if (c is T found && !c.destroyed) return found;
            return default;
        }

        public void SendMessage(string methodName, object value = null) => Host.Send(this, methodName, value);
        /// <summary>
        /// Any tag string is accepted here, and no live match gives null; Unity throws for a tag
        /// that is not defined.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.objects.FirstOrDefault(o => o.tag == tag && o.Live);
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public string tag { get => gameObject.tag; set => gameObject.tag = value; }
        public override string name { get => gameObject.name; set => gameObject.name = value; }
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public void SendMessage(string methodName, object value = null) => gameObject.SendMessage(methodName, value);
        // Resets the runtime state that a copy made by Instantiate must not share.
        internal virtual void OnCloned() { }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine { owner = this, routine = routine };
            Host.coroutines.Add(coroutine);
            Host.Advance(coroutine);
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (var c in Host.coroutines) if (ReferenceEquals(c.owner, this)) c.done = true;
        }

        internal override void OnCloned() => started = false;
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            var instance = Activator.CreateInstance<T>();
            Host.FillDefaults(instance, 0);
            return instance;
        }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal double resumeAt;
        internal bool done;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) => this.seconds = seconds;
    }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
    /// <summary>
    /// The type is ignored, and AddComponent adds nothing for it; Unity adds the required component
    /// along with the script.
    /// </summary>
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)] public class RequireComponent : Attribute { public RequireComponent(Type type) { } }
    [AttributeUsage(AttributeTargets.Class)]
    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName;
        public string menuName;
        public int order;
    }

    public static class Debug
    {
        /// <summary>
        /// Prints to standard output rather than to Unity's console.
        /// </summary>
        public static void Log(object message) => Console.WriteLine(message);
    }
}

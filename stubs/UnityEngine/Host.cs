// Stand-in for the Unity editor and player loop (not Unity API): builds and steps the scene that
// example/GameScene.cs makes. Also Time and Input, which read the Host's clock and input.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        internal const float FrameTime = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Component> pendingStart = new List<Component>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Object> destroyQueue = new List<Object>();
        internal static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), pressed = new HashSet<string>();
        internal static Vector3 mouse;
        internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        internal static long frame;
        internal static double now;
        const BindingFlags AllInstance = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();
        static readonly MethodInfo memberwiseClone = typeof(object).GetMethod("MemberwiseClone", AllInstance);

        /// <summary>An empty scene, time 0, no input.</summary>
        public static void Reset()
        {
            objects.Clear(); pendingStart.Clear(); coroutines.Clear(); destroyQueue.Clear();
            held.Clear(); down.Clear(); pressed.Clear(); axes.Clear();
            Physics2D.contacts.Clear();
            mouse = Vector3.zero;
            frame = 0; now = 0; Time.time = 0;
            AudioListener.volume = 1;
        }

        /// <summary>Makes go an asset: Instantiate copies it, it never runs and no Find sees it.</summary>
        public static void Prefab(GameObject go) => go.asset = true;

        /// <summary>Sets a serialized field by name, private or inherited, as a scene file does.</summary>
        public static void Set(Object target, string field, object value)
        {
            for (var type = target.GetType(); type != null; type = type.BaseType)
            {
                var info = type.GetField(field, AllInstance | BindingFlags.DeclaredOnly);
                if (info == null) continue;
                if (value != null && info.FieldType.IsPrimitive) value = Convert.ChangeType(value, info.FieldType);
                info.SetValue(target, value);
                return;
            }
            throw new MissingFieldException(target.GetType().Name, field);
        }

        public static void Hold(string button, bool isHeld)
        {
            if (!isHeld) held.Remove(button);
            else if (held.Add(button)) down.Add(button);
        }
        /// <summary>Holds the button for one frame.</summary>
        public static void Press(string button)
        {
            Hold(button, true);
            pressed.Add(button);
        }
        public static void Mouse(Vector3 screenPoint) => mouse = screenPoint;
        /// <summary>Holds an axis that Input.GetAxisRaw reads ("Horizontal", "Vertical") at value, -1 to 1.</summary>
        public static void Axis(string axisName, float value) => axes[axisName] = value;

        /// <summary>
        /// The clip of parameter (null: the default clip, played once when the object starts) sends
        /// method, with the argument if any, to the animator's GameObject at time.
        /// </summary>
        public static void OnAnimation(Animator animator, string parameter, float time, string method, object argument = null)
        {
            var key = parameter ?? "";
            if (!animator.clips.TryGetValue(key, out var clip)) animator.clips[key] = clip = new List<Animator.ClipEvent>();
            clip.Add(new Animator.ClipEvent { time = time, method = method, argument = argument });
            clip.Sort((a, b) => a.time.CompareTo(b.time));
        }

        public static void Run(float seconds)
        {
            for (int i = 0; i < Math.Round(seconds / FrameTime); i++) Step();
        }

        /// <summary>One frame of 0.02 s.</summary>
        public static void Step()
        {
            frame++;
            now = frame * (double)FrameTime;
            Time.time = (float)now;

            var starting = pendingStart.ToList();
            pendingStart.Clear();
            foreach (var component in starting)
            {
                if (component.destroyed || component.gameObject.destroyed) continue;
                if (!component.gameObject.Live || component is Behaviour b && !b.enabled)
                {
                    if (!RootOf(component.gameObject).asset) pendingStart.Add(component);
                    continue;
                }
                if (component is MonoBehaviour mb)
                {
                    mb.started = true;
                    Call(mb, "Start", null);
                }
                else if (component is Animator animator) animator.Play("");
            }

            // Exactly one FixedUpdate and one physics step run per frame here, unlike Unity, which
            // runs as many fixed steps as the elapsed time needs, possibly none.
            Broadcast("FixedUpdate");
            Physics2D.Simulate();
            Broadcast("Update");

            foreach (var c in coroutines.ToList())
            {
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.gameObject.Live) c.done = true;
                else if (now >= c.resumeAt - 1e-6) Advance(c);
            }
            coroutines.RemoveAll(c => c.done);

            foreach (var animator in Find<Animator>().ToList())
                if (animator.enabled) animator.Advance();

            foreach (var obj in destroyQueue.ToList()) DestroyNow(obj);
            destroyQueue.Clear();
            objects.RemoveAll(o => o.destroyed);

            down.Clear();
            foreach (var button in pressed) held.Remove(button);
            pressed.Clear();
        }

        internal static void Advance(Coroutine c)
        {
            try
            {
                if (!c.routine.MoveNext()) { c.done = true; return; }
            }
            catch (Exception e)
            {
                LogException(e, c.owner.GetType().Name + " coroutine");
                c.done = true;
                return;
            }
            // Any yield other than WaitForSeconds resumes on the next frame here, so a yielded
            // nested coroutine or WaitForEndOfFrame is not waited on as Unity does, and
            // WaitForSeconds counts this fixed 0.02 s clock.
            c.resumeAt = now + (c.routine.Current is WaitForSeconds wait ? wait.seconds : FrameTime / 2);
        }

        internal static void StopCoroutinesUnder(GameObject go)
        {
            foreach (var c in coroutines)
                for (var t = c.owner.transform; t != null; t = t.parent)
                    if (t.gameObject == go) { c.done = true; break; }
        }

        static void Broadcast(string message)
        {
            foreach (var go in objects.ToList())
                foreach (var component in go.components.ToList())
                    if (component is MonoBehaviour mb && mb.started && mb.enabled && !mb.destroyed && go.Live)
                        Call(mb, message, null);
        }

        internal static IEnumerable<T> Find<T>()
        {
            for (int i = 0; i < objects.Count; i++)
                foreach (var component in objects[i].components)
                    if (component is T found && !component.destroyed && objects[i].Live) yield return found;
        }

        /// <summary>Sends a message to every MonoBehaviour of go that declares it, unless go is inactive.</summary>
        internal static void Send(GameObject go, string message, object argument)
        {
            if (!go.activeInHierarchy) return;
            foreach (var component in go.components.ToList())
                if (component is MonoBehaviour mb && !mb.destroyed) Call(mb, message, argument);
        }

        static void Call(MonoBehaviour target, string message, object argument)
        {
            var method = Message(target.GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e)
            {
                LogException(e.InnerException, target.GetType().Name + "." + message);
            }
        }

        // As in Unity, a script's exception is logged and the frame goes on.
        static void LogException(Exception e, string where) => Console.Error.WriteLine($"{e.GetType().Name} in {where}: {e.Message}\n{e.StackTrace}");

        // Found by name on the most derived class that declares it, public or not.
        static MethodInfo Message(Type type, string name)
        {
            if (messages.TryGetValue((type, name), out var found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                found = t.GetMethods(AllInstance | BindingFlags.DeclaredOnly).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1);
            return messages[(type, name)] = found;
        }

        static GameObject RootOf(GameObject go)
        {
            var t = go.transform;
            while (t.parent != null) t = t.parent;
            return t.gameObject;
        }

        static void DestroyNow(Object obj)
        {
            // Destroying here sends no OnDisable or OnDestroy, unlike Unity, which calls them on
            // the destroyed scripts.
            if (obj is null || obj.destroyed) return;
            if (obj is Component component && !(obj is Transform))
            {
                component.destroyed = true;
                component.gameObject.components.Remove(component);
                return;
            }
            var go = obj as GameObject ?? ((Component)obj).gameObject;
            go.transform.parent?.children.Remove(go.transform);
            MarkDestroyed(go);
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            foreach (var component in go.components) component.destroyed = true;
            foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
        }

        // Instantiate: copies the tree and every field of its components; references into the
        // copied tree point at the copies, references outside it (prefabs, assets) stay.
        internal static T Clone<T>(T original, Vector3? position, Quaternion rotation) where T : Object
        {
            var source = original as GameObject ?? (original as Component)?.gameObject
                ?? throw new NotSupportedException("Instantiate copies GameObjects and components only");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            var copy = CopyTree(source, null, map);
            copy.name = source.name + "(Clone)";
            // The copy is always active here, unlike Unity, where the clone of an inactive object
            // stays inactive.
            copy.active = true;
            copy.transform.localPosition = position ?? source.transform.position;
            if (position != null) copy.transform.rotation = rotation;
            foreach (var component in map.Values.OfType<Component>().ToList())
            {
                if (component is Transform) continue;
                RemapFields(component, map, 0);
                if (component is MonoBehaviour || component is Animator) pendingStart.Add(component);
            }
            return (T)map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var go = new GameObject(source.name) { tag = source.tag, layer = source.layer, active = source.active };
            go.transform.SetParent(parent);
            go.transform.localPosition = source.transform.localPosition;
            go.transform.localRotation = source.transform.localRotation;
            go.transform.localScale = source.transform.localScale;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (var component in source.components)
            {
                if (component is Transform) continue;
                var copy = (Component)component.ShallowCopy();
                copy.gameObject = go;
                copy.OnCloned();
                go.components.Add(copy);
                map[component] = copy;
            }
            foreach (var child in source.transform.children) CopyTree(child.gameObject, go.transform, map);
            return go;
        }

        static void RemapFields(object target, Dictionary<object, object> map, int depth)
        {
            for (var type = target.GetType(); type != null && type.Assembly != typeof(Host).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(target);
                    var copy = Remap(value, map, depth);
                    if (!ReferenceEquals(copy, value)) field.SetValue(target, copy);
                }
        }

        static object Remap(object value, Dictionary<object, object> map, int depth)
        {
            switch (value)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case UnityEngine.Events.UnityEvent e: return e.Copy();
                case Array array:
                    var newArray = (Array)array.Clone();
                    for (int i = 0; i < array.Length; i++) newArray.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                    return newArray;
                case IList list when value.GetType().IsGenericType:
                    var newList = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) newList.Add(Remap(item, map, depth + 1));
                    return newList;
            }
            var type = value.GetType();
            if (type.IsClass && type.Assembly != typeof(object).Assembly && type.IsDefined(typeof(SerializableAttribute), false) && depth < 8)
            {
                var copy = memberwiseClone.Invoke(value, null);
                RemapFields(copy, map, depth + 1);
                return copy;
            }
            return value;
        }

        // Unity's serializer: public or [SerializeField] fields left null get "", an empty array
        // or List, or a new instance of a [Serializable] class.
        internal static void FillDefaults(object target, int depth)
        {
            for (var type = target.GetType(); type != null && type.Assembly != typeof(Host).Assembly; type = type.BaseType)
                foreach (var field in type.GetFields(AllInstance | BindingFlags.DeclaredOnly))
                {
                    if (!(field.IsPublic && (field.Attributes & FieldAttributes.NotSerialized) == 0 || field.IsDefined(typeof(SerializeField), false))) continue;
                    var value = field.GetValue(target);
                    var ft = field.FieldType;
                    if (value == null)
                    {
                        if (ft == typeof(string)) value = "";
                        else if (ft.IsArray) value = Array.CreateInstance(ft.GetElementType(), 0);
                        else if (ft.IsGenericType && ft.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(ft);
                        else if (Serializable(ft) && depth < 7) value = Activator.CreateInstance(ft);
                        if (value != null) field.SetValue(target, value);
                    }
                    if (value is Array array && Serializable(ft.GetElementType()) && depth < 7)
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) == null) array.SetValue(Activator.CreateInstance(ft.GetElementType()), i);
                    if (value != null && Serializable(ft) && depth < 7) FillDefaults(value, depth + 1);
                }
        }

        static bool Serializable(Type type) =>
            type.IsClass && !typeof(Object).IsAssignableFrom(type) && type.IsDefined(typeof(SerializableAttribute), false) && type.GetConstructor(Type.EmptyTypes) != null;
    }

    public static class Time
    {
        public static float time { get; internal set; }
        /// <summary>
        /// deltaTime is always 0.02 here, unlike Unity, where it follows the real time of each
        /// frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
    }

    public static class Input
    {
        /// <summary>
        /// An unknown button reads as not pressed here, unlike Unity, which throws an
        /// ArgumentException for a button not set up in its Input Manager.
        /// </summary>
        public static bool GetButton(string buttonName) => Host.held.Contains(buttonName);
        public static bool GetButtonDown(string buttonName) => Host.down.Contains(buttonName);
        public static Vector3 mousePosition => Host.mouse;
        /// <summary>
        /// An unset axis reads 0 here, unlike Unity, which throws for an axis not defined in its
        /// Input Manager.
        /// </summary>
        public static float GetAxisRaw(string axisName) => Host.axes.TryGetValue(axisName, out var value) ? value : 0;
    }
}

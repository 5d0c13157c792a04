// Stand-in for the Unity engine: what Unity's player loop does for the scripts (messages by name,
// Awake, OnEnable, Start, Update, OnDisable, OnDestroy, coroutines, Destroy at the end of the frame,
// Instantiate), and the calls with which the host (the example, the tests) plays Unity's part: run a
// frame, set the mouse, register and build levels, make prefabs, set serialized fields, send messages
// and the contacts that physics would send.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
    public static class Engine {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        internal static readonly List<GameObject> objects = new List<GameObject>();
        private static readonly List<GameObject> destroyQueue = new List<GameObject>();
        private static List<Coroutine> nextFrame = new List<Coroutine>();
        private static List<Coroutine> endOfFrame = new List<Coroutine>();
        private static readonly Dictionary<string, Action> levels = new Dictionary<string, Action>();
        private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        private static int building;

        #region Host

        public static void RegisterLevel(string name, Action build) {
            levels[name] = build;
        }

        /// Builds objects as a scene file would: fields are set before any Awake, which comes after.
        public static void Build(Action build) {
            building++;
            try {
                build();
            }
            finally {
                building--;
            }
            if (building == 0) {
                Wake(objects.ToArray());
            }
        }

        internal static AsyncOperation LoadLevel(string name) {
            Action build;
            if (levels.TryGetValue(name, out build)) {
                Build(build);
            }
            else {
                Debug.Log("Level '" + name + "' couldn't be loaded");
            }
            return new AsyncOperation();
        }

        /// An object outside the scene, for Instantiate: it gets no messages and Find skips it.
        public static GameObject Prefab(string name) {
            var go = new GameObject(name);
            go.prefab = true;
            return go;
        }

        /// Sets a field, serialized or not, by name; "item.expand" reaches into a nested class.
        public static void Set(object target, string path, object value) {
            string[] names = path.Split('.');
            for (int i = 0; i < names.Length - 1; i++) {
                target = Field(target.GetType(), names[i]).GetValue(target);
            }
            Field(target.GetType(), names[names.Length - 1]).SetValue(target, value);
        }

        public static void Mouse(Vector2 position, bool held, bool released) {
            Input.mousePosition = position;
            Input.held = held;
            Input.released = released;
        }

        /// Sends a message to every enabled component of an active object, as physics or NGUI would.
        public static void Send(GameObject target, string message, object argument = null) {
            foreach (Component c in target.components.ToArray()) {
                if (c.live && c.IsAlive) {
                    Send(c, message, argument);
                }
            }
        }

        /// The contact that 2D physics reports when two colliders touch: trigger messages when either
        /// collider is a trigger, else collision messages, to both objects.
        public static void Contact(GameObject a, GameObject b) {
            if (a == null || b == null) {
                return;
            }
            Collider2D ca = a.GetComponent<Collider2D>();
            Collider2D cb = b.GetComponent<Collider2D>();
            // Unity reports a contact only between two colliders with a Rigidbody2D on at least
            // one of them. Neither is checked here, and a missing collider is passed as null.
            if ((ca != null && ca.isTrigger) || (cb != null && cb.isTrigger)) {
                Send(a, "OnTriggerEnter2D", cb);
                Send(b, "OnTriggerEnter2D", ca);
            }
            else {
                Send(a, "OnCollisionEnter2D", new Collision2D(b));
                Send(b, "OnCollisionEnter2D", new Collision2D(a));
            }
        }

        /// One frame: Start for new behaviours, Update, coroutines, then the destroys and the end of
        /// the frame.
        public static void Frame(float deltaTime = 1f / 60f) {
            Time.deltaTime = deltaTime;
            List<Coroutine> due = nextFrame;
            nextFrame = new List<Coroutine>();
            MonoBehaviour[] behaviours = objects.Where(o => o.InScene && o.activeInHierarchy)
                .SelectMany(o => o.components.OfType<MonoBehaviour>()).ToArray();
            foreach (MonoBehaviour b in behaviours) {
                if (!b.started && b.live && b.IsAlive) {
                    b.started = true;
                    Send(b, "Start", null);
                }
            }
            foreach (MonoBehaviour b in behaviours) {
                if (b.started && b.live && b.IsAlive) {
                    Send(b, "Update", null);
                }
            }
            Resume(due);
            DestroyQueued();
            due = endOfFrame;
            endOfFrame = new List<Coroutine>();
            Resume(due);
            DestroyQueued();
            Input.released = false;
        }

        public static void Quit() {
            foreach (GameObject o in objects.ToArray()) {
                Send(o, "OnApplicationQuit");
            }
        }

        /// Destroys every object at once, for a host that starts over.
        public static void Reset() {
            // An OnDestroy may make an object of its own, so this goes on until none is left.
            while (objects.Count > 0) {
                foreach (GameObject o in objects.Where(o => o.transform.parent == null).ToArray()) {
                    DestroyNow(o);
                }
            }
            destroyQueue.Clear();
            nextFrame.Clear();
            endOfFrame.Clear();
            levels.Clear();
            building = 0;
            Mouse(new Vector2(0, 0), false, false);
            Time.deltaTime = 0;
        }

        #endregion

        #region Unity's part

        internal static IEnumerable<GameObject> Tree(GameObject root) {
            yield return root;
            foreach (Transform child in root.transform.children.ToArray()) {
                foreach (GameObject o in Tree(child.gameObject)) {
                    yield return o;
                }
            }
        }

        internal static void Added(Component component) {
            if (building == 0 && component.go.InScene && component.go.activeInHierarchy) {
                Enable(component);
            }
        }

        private static void Wake(IEnumerable<GameObject> gameObjects) {
            foreach (GameObject o in gameObjects.ToArray()) {
                if (o.InScene && o.activeInHierarchy) {
                    foreach (Component c in o.components.ToArray()) {
                        Enable(c);
                    }
                }
            }
        }

        private static void Enable(Component c) {
            if (c.live || !c.IsAlive) {
                return;
            }
            if (!c.awoken) {
                c.awoken = true;
                Send(c, "Awake", null);
            }
            if (c.IsAlive && c.go.activeInHierarchy) {
                c.live = true;
                Send(c, "OnEnable", null);
            }
        }

        private static void Disable(GameObject o) {
            foreach (Component c in o.components.ToArray()) {
                if (c.live) {
                    c.live = false;
                    Send(c, "OnDisable", null);
                }
            }
        }

        internal static void SetActive(GameObject go, bool value) {
            if (go.activeSelf == value) {
                return;
            }
            if (!value) {
                GameObject[] was = Tree(go).Where(o => o.activeInHierarchy).ToArray();
                go.SetActiveSelf(false);
                foreach (GameObject o in was) {
                    Disable(o);
                }
            }
            else {
                go.SetActiveSelf(true);
                if (building == 0) {
                    Wake(Tree(go));
                }
            }
        }

        internal static void Destroy(Object obj) {
            if (obj == null) {
                return;
            }
            var go = obj as GameObject;
            if (go == null) {
                // Unity can also destroy components and assets, but any Object other than a
                // GameObject throws here.
                throw new NotSupportedException("The engine stand-in destroys GameObjects only");
            }
            if (!destroyQueue.Contains(go)) {
                destroyQueue.Add(go);
            }
        }

        private static void DestroyQueued() {
            while (destroyQueue.Count > 0) {
                GameObject[] queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (GameObject o in queued) {
                    DestroyNow(o);
                }
            }
        }

        private static void DestroyNow(GameObject go) {
            if (go.destroyed) {
                return;
            }
            GameObject[] tree = Tree(go).ToArray();
            foreach (GameObject o in tree) {
                Disable(o);
            }
            foreach (GameObject o in tree) {
                foreach (Component c in o.components.ToArray()) {
                    if (c.awoken) {
                        Send(c, "OnDestroy", null);
                    }
                }
            }
            foreach (GameObject o in tree) {
                o.destroyed = true;
                objects.Remove(o);
            }
            go.transform.parent = null;
        }

        internal static void Step(Coroutine coroutine) {
            if (!coroutine.routine.MoveNext()) {
                return;
            }
            // Any other yield, such as a wait for seconds or another coroutine, resumes on the
            // next frame here, whereas Unity waits for it to finish.
            if (coroutine.routine.Current is WaitForEndOfFrame) {
                endOfFrame.Add(coroutine);
            }
            else {
                nextFrame.Add(coroutine);
            }
        }

        // A coroutine stops with its behaviour's object, as in Unity.
        private static void Resume(List<Coroutine> due) {
            foreach (Coroutine coroutine in due) {
                if (coroutine.owner.IsAlive && coroutine.owner.live) {
                    Step(coroutine);
                }
            }
        }

        internal static void Send(object target, string message, object argument) {
            MethodInfo method = Method(target.GetType(), message);
            if (method == null) {
                return;
            }
            try {
                // A message declared as an iterator, such as an IEnumerator Start, never runs its
                // body here because the returned enumerator is dropped; Unity runs it as a
                // coroutine.
                method.Invoke(target, method.GetParameters().Length == 0 ? null : new[] { argument });
            }
            catch (TargetInvocationException e) {
                // Unity logs an exception from a message and goes on with the other scripts. Here
                // it is rethrown with its own stack trace, which ends the frame or call that sent
                // it.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        // The most derived declaration wins, whatever its access, as Unity finds its messages.
        private static MethodInfo Method(Type type, string name) {
            MethodInfo found;
            if (methods.TryGetValue((type, name), out found)) {
                return found;
            }
            for (Type t = type; t != null && found == null; t = t.BaseType) {
                found = t.GetMethods(Declared).FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethod);
            }
            methods[(type, name)] = found;
            return found;
        }

        private static FieldInfo Field(Type type, string name) {
            for (Type t = type; t != null; t = t.BaseType) {
                FieldInfo field = t.GetField(name, Declared);
                if (field != null) {
                    return field;
                }
            }
            throw new MissingFieldException(type.Name, name);
        }

        // Unity copies the serialized fields of a script, and all the state of its own components.
        private static IEnumerable<FieldInfo> Copied(Type type) {
            for (Type t = type; t != typeof(Component) && t != null; t = t.BaseType) {
                foreach (FieldInfo f in t.GetFields(Declared)) {
                    if (t.Assembly == typeof(Engine).Assembly || (!f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField))))) {
                        yield return f;
                    }
                }
            }
        }

        /// Serialized fields of a script's own classes and lists are never null in Unity.
        internal static void FillSerialized(Component component) {
            if (component.GetType().Assembly == typeof(Engine).Assembly) {
                return;
            }
            foreach (FieldInfo f in Copied(component.GetType())) {
                Type t = f.FieldType;
                bool filled = t.IsClass && !typeof(Object).IsAssignableFrom(t) && t.GetConstructor(Type.EmptyTypes) != null
                    && (t.IsDefined(typeof(SerializableAttribute), false) || (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)));
                if (filled && f.GetValue(component) == null) {
                    f.SetValue(component, Activator.CreateInstance(t));
                }
            }
        }

        internal static Object Clone(Object original, Vector3? position, Quaternion? rotation) {
            var source = original as GameObject;
            if (source == null) {
                // Unity can clone any Object, but this stub clones only GameObjects.
                throw new NotSupportedException("The engine stand-in instantiates GameObjects only");
            }
            var map = new Dictionary<Object, Object>();
            GameObject copy = CloneTree(source, map);
            copy.name = source.name + "(Clone)";
            // References inside the copied object point at the copy, as in Unity.
            foreach (Object o in map.Values) {
                if (o is Component && !(o is Transform)) {
                    foreach (FieldInfo f in Copied(o.GetType())) {
                        Object value;
                        var key = f.GetValue(o) as Object;
                        if (!ReferenceEquals(key, null) && map.TryGetValue(key, out value)) {
                            f.SetValue(o, value);
                        }
                    }
                }
            }
            if (position.HasValue) {
                copy.transform.position = position.Value;
                copy.transform.rotation = rotation.Value;
            }
            if (building == 0) {
                Wake(Tree(copy));
            }
            return copy;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
            var copy = new GameObject(source.name);
            copy.tag = source.tag;
            copy.SetActiveSelf(source.activeSelf);
            copy.transform.position = source.transform.position;
            copy.transform.rotation = source.transform.rotation;
            copy.transform.localScale = source.transform.localScale;
            map[source] = copy;
            map[source.transform] = copy.transform;
            foreach (Component c in source.components) {
                if (c is Transform) {
                    continue;
                }
                var cc = (Component)Activator.CreateInstance(c.GetType(), true);
                foreach (FieldInfo f in Copied(c.GetType())) {
                    f.SetValue(cc, f.GetValue(c));
                }
                copy.Attach(cc);
                map[c] = cc;
            }
            foreach (Transform child in source.transform.children.ToArray()) {
                CloneTree(child.gameObject, map).transform.parent = copy.transform;
            }
            return copy;
        }

        #endregion
    }
}

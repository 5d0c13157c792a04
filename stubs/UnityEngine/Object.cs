// Stand-in for the Unity engine (UnityEngine): the object model the scripts use, with no rendering,
// physics or sound. Engine.cs runs the messages and frames that Unity would.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
    public class Object {
        internal bool destroyed;
        private string objectName;

        public virtual string name { get { return objectName; } set { objectName = value; } }
        public HideFlags hideFlags { get; set; }

        internal virtual bool IsAlive { get { return !destroyed; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b) {
            bool aNull = ReferenceEquals(a, null) || !a.IsAlive;
            bool bNull = ReferenceEquals(b, null) || !b.IsAlive;
            if (aNull || bNull) {
                return aNull && bNull;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) {
            return !(a == b);
        }

        public override bool Equals(object other) {
            return base.Equals(other);
        }

        public override int GetHashCode() {
            return base.GetHashCode();
        }

        public static Object Instantiate(Object original) {
            return Engine.Clone(original, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
            return Engine.Clone(original, position, rotation);
        }

        public static void Destroy(Object obj) {
            Engine.Destroy(obj);
        }

        public static void DestroyObject(Object obj) {
            Engine.Destroy(obj);
        }

        // Levels load additively here and nothing is unloaded, so every object already survives a load.
        public static void DontDestroyOnLoad(Object target) {
        }
    }

    public sealed class GameObject : Object {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;

        public GameObject() : this("New Game Object") {
        }

        public GameObject(string name) {
            this.name = name;
            tag = "Untagged";
            activeSelf = true;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }
        public string tag { get; set; }
        public bool activeSelf { get; private set; }

        public bool activeInHierarchy {
            get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        internal bool InScene {
            get { return !destroyed && (transform.parent == null ? !prefab : transform.parent.gameObject.InScene); }
        }

        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }

        internal void Attach(Component component) {
            component.go = this;
            components.Add(component);
        }

        public T AddComponent<T>() where T : Component, new() {
            T component = new T();
            Engine.FillSerialized(component);
            Attach(component);
            Engine.Added(component);
            return component;
        }

        public T GetComponent<T>() {
            foreach (Component c in components) {
                if (c is T && c.IsAlive) {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public Component GetComponent(string type) {
            foreach (Component c in components) {
                if (c.GetType().Name == type && c.IsAlive) {
                    return c;
                }
            }
            return null;
        }

        public T[] GetComponentsInChildren<T>() {
            var found = new List<T>();
            foreach (GameObject go in Engine.Tree(this)) {
                if (go.activeInHierarchy) {
                    foreach (Component c in go.components) {
                        if (c is T) {
                            found.Add((T)(object)c);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public void SetActive(bool value) {
            Engine.SetActive(this, value);
        }

        internal void SetActiveSelf(bool value) {
            activeSelf = value;
        }

        public static GameObject Find(string name) {
            foreach (GameObject go in Engine.objects) {
                if (go.name == name && go.InScene && go.activeInHierarchy) {
                    return go;
                }
            }
            return null;
        }
    }

    public class Component : Object {
        internal GameObject go;
        internal bool awoken;
        internal bool live;
        internal bool started;

        internal override bool IsAlive { get { return !destroyed && (ReferenceEquals(go, null) || !go.destroyed); } }

        public override string name { get { return go.name; } set { go.name = value; } }
        public GameObject gameObject { get { return go; } }
        public Transform transform { get { return go.transform; } }
        public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
        public Collider2D collider2D { get { return GetComponent<Collider2D>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        public T GetComponent<T>() {
            return go.GetComponent<T>();
        }

        public Component GetComponent(string type) {
            return go.GetComponent(type);
        }
    }

    public class Behaviour : Component {
    }

    public class MonoBehaviour : Behaviour {
        public Coroutine StartCoroutine(IEnumerator routine) {
            var coroutine = new Coroutine(this, routine);
            // Unity refuses to start a coroutine on an inactive object. Here it still runs up to
            // its first yield and then stops, because its owner is not live.
            Engine.Step(coroutine);
            return coroutine;
        }
    }

    public sealed class Coroutine : YieldInstruction {
        internal readonly MonoBehaviour owner;
        internal readonly IEnumerator routine;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
            this.owner = owner;
            this.routine = routine;
        }
    }

    public class YieldInstruction {
    }

    public sealed class WaitForEndOfFrame : YieldInstruction {
    }

    public class ScriptableObject : Object {
        public static T CreateInstance<T>() where T : ScriptableObject, new() {
            T instance = new T();
            // Unity sends Awake before OnEnable to a new ScriptableObject, but this stub sends
            // only OnEnable.
            Engine.Send(instance, "OnEnable", null);
            return instance;
        }
    }

    // Positions are kept in world space; a parent only groups its children.
    public sealed class Transform : Component {
        private Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 position { get; set; }
        public Quaternion rotation { get; set; } = Quaternion.identity;
        /// <summary>
        /// Unlike Unity, this is the world rotation, the same value as rotation, whatever the
        /// parent.
        /// </summary>
        public Quaternion localRotation { get { return rotation; } set { rotation = value; } }
        public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

        public Transform parent {
            get { return parentTransform; }
            set {
                if (parentTransform != null) {
                    parentTransform.children.Remove(this);
                }
                parentTransform = value;
                if (value != null) {
                    value.children.Add(this);
                }
            }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) {
            return children[index];
        }
    }
}

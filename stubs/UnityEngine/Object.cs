// A stand-in for the Unity engine, not the engine: the objects, components and
// transforms that the game's scripts call, so that they build and run here.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's object model over plain lists: root objects sit in a static list, each
    /// GameObject keeps its Transform as its first component, and scene queries walk active objects
    /// parents first. Instantiate copies a hierarchy, points references into it at the copy through
    /// a dictionary and runs Awake on the copies, while Destroy and StartCoroutine put work on
    /// Host's lists.
    /// </summary>
    public class Object
    {
        public string name;

        internal bool m_destroyed;

        internal virtual bool IsAlive()
        {
            return !m_destroyed;
        }

        // As in Unity, a destroyed object compares equal to null
        public static bool operator ==(Object a, Object b)
        {
            bool aGone = a is null || !a.IsAlive();
            bool bGone = b is null || !b.IsAlive();
            return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static implicit operator bool(Object o)
        {
            return o != null;
        }

        public override bool Equals(object other)
        {
            return other is Object o && this == o;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static GameObject Instantiate(GameObject original)
        {
            return Copy(original, null, original.transform.localPosition, original.transform.localRotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            return Copy(original, null, position, rotation);
        }

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Copy(original, parent, position, rotation);
        }

        public static void Destroy(GameObject obj)
        {
            Host.s_toDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(GameObject target)
        {
            target.m_keptOnLoad = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.ActiveObjects().SelectMany(go => go.m_components).OfType<T>().FirstOrDefault();
        }

        // Copies the hierarchy, its components and their fields; references into the
        // copied hierarchy are pointed at the copy, arrays and lists are new copies
        static GameObject Copy(GameObject original, Transform parent, Vector3 position, Quaternion rotation)
        {
            var map = new Dictionary<Object, Object>();
            GameObject copy = CopyTree(original, map, parent);

            foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                for (Type t = pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (f.IsPublic || t.Assembly == typeof(Object).Assembly)
                        {
                            f.SetValue(pair.Value, MapValue(f.GetValue(pair.Key), map));
                        }
                    }
                }
            }

            copy.transform.position = position;
            copy.transform.rotation = rotation;

            foreach (MonoBehaviour behaviour in GameObject.ActiveObjects(copy).SelectMany(go => go.m_components).OfType<MonoBehaviour>())
            {
                behaviour.RunAwake();
            }

            return copy;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map, Transform parent)
        {
            // Unity names a copy after the original with "(Clone)" appended; this stub keeps the
            // name unchanged.
            var copy = original.transform is RectTransform ? new GameObject(original.name, typeof(RectTransform)) : new GameObject(original.name);
            copy.transform.parent = parent;
            copy.tag = original.tag;
            copy.layer = original.layer;
            copy.m_active = original.m_active;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            map[original] = copy;
            map[original.transform] = copy.transform;

            foreach (Component component in original.m_components.Skip(1))
            {
                map[component] = copy.AddComponent(component.GetType());
            }

            foreach (Transform child in original.transform.m_children)
            {
                CopyTree(child.gameObject, map, copy.transform);
            }

            return copy;
        }

        static object MapValue(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o && map.TryGetValue(o, out Object mapped))
            {
                return mapped;
            }

            if (value is Array array)
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++)
                {
                    copy.SetValue(MapValue(array.GetValue(i), map), i);
                }
                return copy;
            }

            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list)
                {
                    copy.Add(MapValue(item, map));
                }
                return copy;
            }

            return value;
        }
    }

    public class GameObject : Object
    {
        internal static List<GameObject> s_roots = new List<GameObject>();

        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_keptOnLoad;

        public string tag = "Untagged";
        public int layer;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            var transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
            m_components.Add(transform);
            s_roots.Add(this);

            foreach (Type type in components.Where(t => t != typeof(RectTransform)))
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public void SetActive(bool value)
        {
            // Unity also calls OnEnable or OnDisable on the object's behaviours when this changes;
            // here only the flag is set.
            m_active = value;
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            m_components.Add(component);
            return component;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>()
        {
            return ActiveObjects(this).SelectMany(go => go.m_components).OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null)
                {
                    return found;
                }
            }
            return default(T);
        }

        // Calls the method of that name, private too, on each behaviour of the object
        public void SendMessage(string methodName, object value)
        {
            // Unity logs an error when no behaviour has the method, unless told not to require a
            // receiver; here a behaviour without it is skipped silently.
            foreach (MonoBehaviour behaviour in m_components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo method = behaviour.GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
                method?.Invoke(behaviour, BindingFlags.DoNotWrapExceptions, null, new[] { value }, null);
            }
        }

        public static GameObject Find(string name)
        {
            // Unity's Find also accepts a slash-separated path through the hierarchy; this stub
            // compares the whole string with object names only.
            return ActiveObjects().FirstOrDefault(go => go.name == name);
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            return ActiveObjects().Where(go => go.tag == tag).ToArray();
        }

        // The active objects of the running scene, or of one hierarchy, parents first
        internal static IEnumerable<GameObject> ActiveObjects(GameObject root = null)
        {
            var stack = new Stack<GameObject>(root != null ? new[] { root } : s_roots.AsEnumerable().Reverse());
            while (stack.Count > 0)
            {
                GameObject go = stack.Pop();
                if (go.m_active && !go.m_destroyed)
                {
                    yield return go;
                    for (int i = go.transform.m_children.Count - 1; i >= 0; i--)
                    {
                        stack.Push(go.transform.m_children[i].gameObject);
                    }
                }
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        internal override bool IsAlive()
        {
            return gameObject.IsAlive();
        }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public string tag
        {
            get { return gameObject.tag; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>()
        {
            return gameObject.GetComponentInChildren<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool m_awoken;
        internal bool m_started;

        internal void RunAwake()
        {
            if (!m_awoken)
            {
                m_awoken = true;
                Call("Awake");
            }
        }

        internal void RunStart()
        {
            if (!m_started)
            {
                m_started = true;
                Call("Start");
            }
        }

        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)
                ?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null);
        }

        // Runs to the first yield at once; the host's frame step resumes it
        public void StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Host.Coroutine { owner = this, routine = routine };
            if (coroutine.Advance())
            {
                Host.s_coroutines.Add(coroutine);
            }
        }
    }

    public class Transform : Component
    {
        internal List<Transform> m_children = new List<Transform>();
        Transform m_parent;

        internal Vector3 localPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);
        internal Quaternion localRotation = Quaternion.identity;

        public Transform parent
        {
            get { return m_parent; }
            set
            {
                Vector3 world = position;
                if (m_parent is null)
                {
                    GameObject.s_roots.Remove(gameObject);
                }
                else
                {
                    m_parent.m_children.Remove(this);
                }

                m_parent = value;
                if (value is null)
                {
                    GameObject.s_roots.Add(gameObject);
                }
                else
                {
                    value.m_children.Add(this);
                }
                // Unity's parent setter keeps the world rotation as well as the position; here the
                // local rotation is kept, so the world rotation changes with the new parent.
                position = world;
            }
        }

        // World position: follows the parent
        public Vector3 position
        {
            // Unity also applies the parent's rotation and scale to the local position; here the
            // parent's world position is only added.
            get { return m_parent is null ? localPosition : m_parent.position + localPosition; }
            set { localPosition = m_parent is null ? value : value - m_parent.position; }
        }

        public Quaternion rotation
        {
            get { return m_parent is null ? localRotation : new Quaternion(m_parent.rotation.angle + localRotation.angle); }
            set { localRotation = m_parent is null ? value : new Quaternion(value.angle - m_parent.rotation.angle); }
        }

        public Vector3 up
        {
            get { return rotation * new Vector3(0, 1, 0); }
        }

        public Transform GetChild(int index)
        {
            return m_children[index];
        }

        public Transform Find(string name)
        {
            // Unity also follows slash-separated paths here; this stub matches direct children by
            // name only.
            return m_children.FirstOrDefault(child => child.gameObject.name == name);
        }

        public void Translate(float x, float y, float z)
        {
            position += rotation * new Vector3(x, y, z);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            localRotation = new Quaternion(localRotation.angle + zAngle);
        }
    }

    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
        }
    }
}

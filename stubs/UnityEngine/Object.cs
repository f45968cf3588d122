// Stand-in for the Unity engine's object model (Object, GameObject, Component, Behaviour, MonoBehaviour,
// Transform, RectTransform): only what the scripts call. Not Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        private string m_Name = "";
        internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static Object Instantiate(Object original)
        {
            Component component = original as Component;
            // Only GameObjects and components can be cloned here: any other object, such as a
            // Texture2D, throws an InvalidCastException on this cast, whereas Unity's Instantiate
            // also copies assets.
            GameObject source = component != null ? component.gameObject : (GameObject)original;
            var map = new Dictionary<Object, Object>();
            GameObject copy = GameObject.CloneTree(source, null, map);
            copy.name = source.name + "(Clone)";
            foreach (var pair in map)
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, map);
                }
            }
            if (copy.activeInHierarchy)
            {
                PlayerLoop.Activate(copy, true);
            }
            return component != null ? map[component] : copy;
        }

        // Unity's rule: public fields and [SerializeField] ones are copied; references into the cloned
        // hierarchy, also inside lists and arrays, point at the clones.
        static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
                    {
                        f.SetValue(to, Remap(f.GetValue(from), map));
                    }
                }
            }
        }

        static object Remap(object value, Dictionary<Object, Object> map)
        {
            Object o = value as Object;
            if (o != null)
            {
                return map.TryGetValue(o, out Object clone) ? clone : o;
            }
            IList list = value as IList;
            if (list == null)
            {
                // A class instance that is not a list is kept as the same reference in the clone,
                // whereas Unity gives the clone its own copy of a [Serializable] class field.
                return value;
            }
            IList copy = value is Array ? Array.CreateInstance(value.GetType().GetElementType(), list.Count) : (IList)Activator.CreateInstance(value.GetType());
            for (int i = 0; i < list.Count; i++)
            {
                if (copy is Array) copy[i] = Remap(list[i], map); else copy.Add(Remap(list[i], map));
            }
            return copy;
        }

        /// <summary>
        /// The object is removed at once and no OnDestroy is called; a destroyed component also
        /// gets no OnDisable. Unity waits until the end of the frame and does call these.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (!obj)
            {
                return;
            }
            GameObject go = obj as GameObject;
            if (go == null)
            {
                Component c = (Component)obj;
                c.destroyed = true;
                c.gameObject.components.Remove(c);
                return;
            }
            if (go.activeInHierarchy)
            {
                PlayerLoop.Activate(go, false);
            }
            go.transform.Detach();
            go.MarkDestroyed();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            // The whole root of the target's hierarchy is kept across loads, whereas Unity only
            // accepts a root object, or a component on one, and warns otherwise.
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            go.transform.root.gameObject.sceneName = SceneManagement.SceneManager.DontDestroyOnLoad;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        // The components (or GameObjects) of the active objects of the loaded scenes, in creation order.
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.all.ToList())
            {
                if (go.activeInHierarchy && go.scene != null)
                {
                    if (go is T self) found.Add(self);
                    found.AddRange(go.components.OfType<T>());
                }
            }
            return found.ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> all = new List<GameObject>();
        internal readonly List<Component> components = new List<Component>();
        internal string sceneName;
        private bool m_Active = true;

        public GameObject(string name = "GameObject")
        {
            this.name = name;
            sceneName = SceneManagement.SceneManager.current;
            // Every object gets a RectTransform here, whereas a plain Unity GameObject gets a
            // Transform. So components[0] is always the transform that the transform property
            // casts.
            AddInternal(typeof(RectTransform));
            all.Add(this);
        }

        public GameObject gameObject { get { return this; } }
        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return m_Active; } }

        public bool activeInHierarchy
        {
            get { return m_Active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        // The scene of the root; null for a prefab that Resources holds out of the scenes.
        internal string scene { get { return transform.root.gameObject.sceneName; } }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            m_Active = value;
            if (was != activeInHierarchy)
            {
                PlayerLoop.Activate(this, !was);
            }
        }

        Component AddInternal(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public Component AddComponent(Type type)
        {
            Component c = AddInternal(type);
            if (activeInHierarchy && !SceneManagement.SceneManager.building && scene != null)
            {
                PlayerLoop.Awaken(c as Behaviour);
            }
            return c;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t) return t;
            }
            return default(T);
        }

        public T[] GetComponents<T>()
        {
            return components.OfType<T>().ToArray();
        }

        // Self first, then the active children, depth first.
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            foreach (Transform child in transform)
            {
                if (found != null) break;
                if (child.gameObject.activeInHierarchy) found = child.gameObject.GetComponentInChildren<T>();
            }
            return found;
        }

        // Calls the method of that name on every MonoBehaviour of this object, private ones too.
        public void SendMessage(string methodName, object value = null)
        {
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                MethodInfo m = PlayerLoop.FindMethod(b.GetType(), methodName);
                if (m != null)
                {
                    received = true;
                    PlayerLoop.Invoke(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
                }
            }
            if (!received)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }

        public static GameObject Find(string name)
        {
            // Only a plain name is matched, and the first active match in creation order is
            // returned, whereas Unity's Find also accepts a path such as "a/b".
            return all.FirstOrDefault(g => g.name == name && g.activeInHierarchy && g.scene != null);
        }

        internal void MarkDestroyed()
        {
            destroyed = true;
            all.Remove(this);
            foreach (Component c in components) c.destroyed = true;
            foreach (Transform child in transform) child.gameObject.MarkDestroyed();
        }

        internal static GameObject CloneTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            GameObject go = new GameObject(source.name);
            go.m_Active = source.m_Active;
            map[source] = go;
            map[source.transform] = go.transform;
            foreach (Component c in source.components.Skip(1))
            {
                map[c] = go.AddInternal(c.GetType());
            }
            if (parent != null)
            {
                go.transform.SetParent(parent, false);
            }
            foreach (Transform child in source.transform)
            {
                CloneTree(child.gameObject, go.transform, map);
            }
            return go;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool m_Enabled = true;
        internal bool awoken, started;

        public bool enabled
        {
            get { return m_Enabled; }
            set
            {
                if (m_Enabled == value) return;
                m_Enabled = value;
                if (awoken && gameObject.activeInHierarchy)
                {
                    PlayerLoop.Call(this, value ? "OnEnable" : "OnDisable");
                }
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (gameObject != null && !gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
                return null;
            }
            return PlayerLoop.Start(this, routine);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine((IEnumerator)PlayerLoop.FindMethod(GetType(), methodName).Invoke(this, null));
        }
    }

    public class Transform : Component, IEnumerable
    {
        private Transform m_Parent;
        private readonly List<Transform> m_Children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return m_Parent; } set { SetParent(value, true); } }
        public Transform root { get { return m_Parent == null ? this : m_Parent.root; } }

        public Vector3 position
        {
            // Parent offsets are only added here, whereas Unity also applies the rotation and
            // scale of each parent. For example, a child at local (1, 0, 0) under a parent scaled
            // by 2 is at world x + 1 here, but at x + 2 in Unity.
            get { return m_Parent == null ? localPosition : m_Parent.position + localPosition; }
            set { localPosition = m_Parent == null ? value : value - m_Parent.position; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Vector3 world = position;
            string rootScene = gameObject.scene;
            Detach();
            m_Parent = newParent;
            if (newParent != null) newParent.m_Children.Add(this); else gameObject.sceneName = rootScene;
            if (worldPositionStays) position = world;
        }

        internal void Detach()
        {
            if (m_Parent != null) m_Parent.m_Children.Remove(this);
            m_Parent = null;
        }

        public IEnumerator GetEnumerator()
        {
            return m_Children.ToList().GetEnumerator();
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }
}

// Stand-in for the Unity engine, not Unity itself: objects, components, scenes and the frame loop,
// with only the members the game's code calls, behaving as that code expects of Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        // A destroyed object compares equal to null, as in Unity.
        public static bool operator ==(Object a, Object b) => a is null || a.destroyed ? b is null || b.destroyed : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object => Host.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();

        public static void Destroy(Object obj, float t = 0) => Host.destroys.Add((Time.time + t, obj));

        public static void DontDestroyOnLoad(Object target)
        {
            foreach (Transform t in Root(target).GetComponentsInChildren<Transform>()) t.gameObject.kept = true;
        }

        // References inside the copy to the original's own objects point at the copy's.
        public static T Instantiate<T>(T original) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            Root(original).Collect(map);
            foreach (Object copy in map.Values) copy.Remap(map);
            var root = (GameObject)map[Root(original)];
            root.name += "(Clone)";
            foreach (GameObject g in map.Values.OfType<GameObject>()) Host.Add(g);
            if (!root.pending && root.activeInHierarchy) root.Notify(true);
            return (T)map[original];
        }

        internal static GameObject Root(Object obj) => obj as GameObject ?? ((Component)obj).gameObject;

        internal Object Copy() => (Object)MemberwiseClone();

        void Remap(Dictionary<Object, Object> map)
        {
            for (Type t = GetType(); t != null; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(this, Map(f.GetValue(this), map));
        }

        static object Map(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out Object copy) ? copy : o;
            if (value is Object[] array)
            {
                var copy = (Object[])array.Clone();
                for (int i = 0; i < copy.Length; i++) copy[i] = (Object)Map(copy[i], map);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList)Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(Map(item, map));
                return copy;
            }
            if (value is IDictionary) return Activator.CreateInstance(value.GetType(), value);
            return value;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public bool activeSelf = true;
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool inScene, pending, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Host.Add(this);
        }

        bool parentActive => transform.parent == null || transform.parent.gameObject.activeInHierarchy;
        public bool activeInHierarchy => activeSelf && parentActive;
        internal bool live => inScene && !pending && activeInHierarchy;

        /// <summary>
        /// A tag that is not defined gives null in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Host.scene.FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);

        public void SetActive(bool value)
        {
            if (activeSelf == value) return;
            activeSelf = value;
            if (inScene && !pending && parentActive) Notify(value);
        }

        internal void Notify(bool on)
        {
            foreach (Component c in components.ToList()) c.Notify(on);
            foreach (Transform kid in transform.kids.ToList()) if (kid.gameObject.activeSelf) kid.gameObject.Notify(on);
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        Component AddComponent(Type type)
        {
            foreach (RequireComponent required in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (!components.Any(required.type.IsInstanceOfType)) AddComponent(required.type);
            var c = (Component)Activator.CreateInstance(type);
            c.gameObject = this;
            c.name = name;
            components.Add(c);
            if (live) c.Notify(true);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
        /// <summary>
        /// Inactive children are searched too in this stub. Unity's GetComponentsInChildren leaves
        /// them out unless asked to include them.
        /// </summary>
        public T[] GetComponentsInChildren<T>() => components.OfType<T>().Concat(transform.kids.SelectMany(k => k.gameObject.GetComponentsInChildren<T>())).ToArray();

        internal void Collect(Dictionary<Object, Object> map)
        {
            map[this] = Copy();
            foreach (Component c in components) map[c] = c.Copy();
            foreach (Transform kid in transform.kids) kid.gameObject.Collect(map);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        /// <summary>
        /// Setting enabled here calls no OnEnable or OnDisable, and Awake, OnEnable and Start all
        /// run even while it is false. In Unity a disabled behaviour gets Awake but neither
        /// OnEnable nor Start until it is enabled.
        /// </summary>
        public bool enabled = true;
        internal bool awoken, started;
        internal bool live => !destroyed && gameObject.live;

        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();

        internal void Notify(bool on)
        {
            if (on && !awoken)
            {
                awoken = true;
                Call("Awake");
            }
            Call(on ? "OnEnable" : "OnDisable");
        }

        /// <summary>Calls a message method by name, private ones too; an exception is logged, as Unity does.</summary>
        internal void Call(string message)
        {
            for (Type t = GetType(); t != typeof(Component); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, Type.EmptyTypes);
                if (m == null) continue;
                try { m.Invoke(this, null); }
                catch (TargetInvocationException e) { Debug.LogError(e.InnerException); }
                return;
            }
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine) => Host.Run(new Host.Coroutine { owner = this, routine = routine });
    }

    public class Transform : Component
    {
        /// <summary>
        /// Position is in world space only, so moving a parent leaves its children where they are,
        /// unlike Unity.
        /// </summary>
        public Vector3 position;
        public Quaternion rotation = Quaternion.identity;
        internal List<Transform> kids = new List<Transform>();
        Transform parentTransform;

        public Vector3 forward => rotation.forward;
        public Vector3 up => rotation.up;

        public Transform parent
        {
            get => parentTransform;
            set
            {
                parentTransform?.kids.Remove(this);
                parentTransform = value;
                value?.kids.Add(this);
            }
        }
    }

    /// <summary>The host's side of the engine: prefabs, the frame step, destroys and scene loads.</summary>
    public static class Host
    {
        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public float wake;
            public int frame;
        }

        internal static readonly List<GameObject> scene = new List<GameObject>();
        internal static readonly List<(float at, Object obj)> destroys = new List<(float, Object)>();
        internal static string sceneToLoad;
        static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static bool building, makingPrefab;
        static int frame;

        /// <summary>Objects made by make are in no scene: not found, never awoken, kept across loads.</summary>
        public static T Prefab<T>(Func<T> make)
        {
            makingPrefab = true;
            T prefab = make();
            makingPrefab = false;
            return prefab;
        }

        internal static void Add(GameObject g)
        {
            if (makingPrefab) return;
            g.inScene = true;
            g.pending = building;
            g.kept = false;
            scene.Add(g);
        }

        internal static void Run(Coroutine co)
        {
            if (!co.routine.MoveNext())
            {
                coroutines.Remove(co);
                return;
            }
            co.frame = frame;
            // Here anything yielded other than WaitForSeconds, including WaitForEndOfFrame or a
            // nested IEnumerator, just resumes next frame. Unity resumes WaitForEndOfFrame in the
            // same frame and runs a yielded IEnumerator to its end first.
            co.wake = co.routine.Current is WaitForSeconds w ? Time.time + w.seconds : 0;
            if (!coroutines.Contains(co)) coroutines.Add(co);
        }

        /// <summary>One frame: Start, Update, coroutines, due destroys, then a pending scene load.</summary>
        public static void Step(float dt)
        {
            frame++;
            Time.deltaTime = dt * Time.timeScale;
            Time.time += Time.deltaTime;
            List<Component> behaviours = scene.SelectMany(g => g.components).Where(c => c is MonoBehaviour && c.live).ToList();
            foreach (Component c in behaviours.Where(c => !c.started && c.live))
            {
                c.started = true;
                c.Call("Start");
            }
            foreach (Component c in behaviours.Where(c => c.enabled && c.live)) c.Call("Update");
            foreach (Coroutine co in coroutines.ToList())
            {
                if (!co.owner.live) coroutines.Remove(co);
                else if (co.frame < frame && Time.time >= co.wake) Run(co);
            }
            foreach (var due in destroys.Where(d => d.at <= Time.time).ToList())
            {
                destroys.Remove(due);
                Kill(due.obj);
            }
            if (sceneToLoad != null) Load();
        }

        static void Load()
        {
            foreach (GameObject g in scene.ToList()) if (!g.kept) Kill(g);
            building = true;
            // An unregistered scene name throws here at the frame's end. Unity's LoadSceneAsync
            // logs an error for a scene not in the build and loads nothing.
            SceneManagement.SceneManager.builders[sceneToLoad]();
            sceneToLoad = null;
            building = false;
            List<GameObject> made = scene.Where(g => g.pending).ToList();
            foreach (GameObject g in made) g.pending = false;
            foreach (GameObject g in made) if (g.transform.parent == null && g.activeSelf) g.Notify(true);
        }

        static void Kill(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            GameObject g = Object.Root(obj);
            bool live = g.live;
            if (obj is Component c)
            {
                Destroyed(c, live);
                g.components.Remove(c);
                return;
            }
            foreach (Transform kid in g.transform.kids.ToList()) Kill(kid.gameObject);
            foreach (Component part in g.components) Destroyed(part, live);
            g.transform.parent = null;
            g.destroyed = true;
            scene.Remove(g);
        }

        static void Destroyed(Component c, bool live)
        {
            if (live) c.Call("OnDisable");
            if (c.awoken) c.Call("OnDestroy");
            c.destroyed = true;
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>The host's builder of each scene, called by name when that scene loads.</summary>
        public static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();

        /// <summary>
        /// Returns nothing here, where Unity returns an AsyncOperation. The load runs at the end of
        /// the next Step.
        /// </summary>
        public static void LoadSceneAsync(string sceneName) => Host.sceneToLoad = sceneName;
    }
}

// Stand-in for the Unity engine's scene, objects and life cycle: the host builds GameObjects in
// code and calls Engine.Step once a frame. Not the engine: only what the game's scripts use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// The host's side of the engine: the scene's objects, the layer table, and the frame step.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        public static readonly List<string> Layers = new List<string>();
        /// <summary>
        /// The texts that GUI.Label drew in the last frame.
        /// </summary>
        public static readonly List<string> Labels = new List<string>();
        /// <summary>
        /// What AudioSource.PlayOneShot and ParticleSystem.Play played, for the host to show.
        /// </summary>
        public static readonly List<string> Played = new List<string>();
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>
        /// Empties the scene and the plug-ins and sets time, input and the random seed back.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            Layers.Clear();
            Labels.Clear();
            Played.Clear();
            Time.timeScale = 1;
            Random.InitState(0);
            Rewired.ReInput.players.Reset();
            ANAMusic.Reset();
            AndroidNativeAudio.Reset();
        }

        /// <summary>
        /// Keeps the object and its children out of the scene, as a prefab that Instantiate copies.
        /// </summary>
        public static void MakePrefab(GameObject root)
        {
            foreach (GameObject go in root.Tree())
            {
                go.inScene = false;
                objects.Remove(go);
            }
        }

        /// <summary>
        /// One frame: objects not yet awake wake as a scene load does, then Start, Update and OnGUI
        /// for every enabled behaviour on an active object.
        /// </summary>
        public static void Step(float seconds)
        {
            Time.unscaledDeltaTime = seconds;
            Time.deltaTime = seconds * Time.timeScale;
            foreach (GameObject go in objects.ToArray())
            {
                if (go.activeInHierarchy)
                    go.Activate(true);
            }

            List<MonoBehaviour> behaviours = objects.SelectMany(go => go.components.OfType<MonoBehaviour>()).ToList();
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.isActiveAndEnabled && !b.started)
                {
                    b.started = true;
                    Send(b, "Start");
                }
            }
            foreach (MonoBehaviour b in behaviours)
            {
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "Update");
            }
            Labels.Clear();
            foreach (MonoBehaviour b in behaviours)
            {
                // OnGUI runs once per frame here, after every Update, while Unity may call it
                // several times a frame, once per GUI event.
                if (b.started && b.isActiveAndEnabled)
                    Send(b, "OnGUI");
            }
            Rewired.ReInput.players.EndFrame();
        }

        internal static void Send(Behaviour b, string message)
        {
            if (!messages.TryGetValue((b.GetType(), message), out MethodInfo method))
            {
                method = b.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
                messages[(b.GetType(), message)] = method;
            }
            // DoNotWrapExceptions lets a script's exception leave Step and end the run, whereas
            // Unity logs the exception and carries on with the other scripts.
            method?.Invoke(b, BindingFlags.DoNotWrapExceptions, null, null, null);
        }
    }

    public class Object
    {
        public string name;

        public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation)
        {
            GameObject copy = Clone(original);
            copy.transform.position = position;
            copy.transform.rotation = rotation;
            return Wake(copy);
        }

        public static GameObject Instantiate(GameObject original) => Wake(Clone(original));

        static GameObject Wake(GameObject copy)
        {
            foreach (GameObject go in copy.Tree())
            {
                if (go.activeInHierarchy)
                    go.Activate(false);
            }
            return copy;
        }

        /// <summary>
        /// New objects and components; serialized fields are copied, and a reference into the
        /// original points at the copy's own part.
        /// </summary>
        static GameObject Clone(GameObject original)
        {
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            foreach (GameObject go in original.Tree())
            {
                // The copy keeps the original's name, unlike Unity, which adds "(Clone)" to the
                // root's name.
                GameObject copy = new GameObject(go.name) { tag = go.tag, layer = go.layer, activeSelf = go.activeSelf };
                copy.transform.localPosition = go.transform.localPosition;
                copy.transform.localRotation = go.transform.localRotation;
                if (go != original)
                    copy.transform.SetParent((Transform)map[go.transform.parent]);
                map[go] = copy;
                map[go.transform] = copy.transform;
                foreach (Component c in go.components.Skip(1))
                    map[c] = copy.Add((Component)Activator.CreateInstance(c.GetType()));
            }
            foreach (KeyValuePair<Object, Object> pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
                CopyFields(pair.Key, pair.Value, map);
            return (GameObject)map[original];
        }

        static void CopyFields(object from, object to, Dictionary<Object, Object> map)
        {
            for (Type t = from.GetType(); t != typeof(Object) && t != null; t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                        f.SetValue(to, CopyValue(f.GetValue(from), map));
                }
            }
        }

        static object CopyValue(object value, Dictionary<Object, Object> map)
        {
            switch (value)
            {
                case Object o:
                    return map.TryGetValue(o, out Object inCopy) ? inCopy : o;
                case Array array:
                    Array newArray = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++)
                        newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                    return newArray;
                case IList list:
                    IList newList = (IList)Activator.CreateInstance(list.GetType());
                    foreach (object item in list)
                        newList.Add(CopyValue(item, map));
                    return newList;
                case null:
                    return null;
            }
            if (!value.GetType().IsDefined(typeof(SerializableAttribute), false) || value.GetType().IsValueType || value is string)
                return value;
            object copy = Activator.CreateInstance(value.GetType());
            CopyFields(value, copy, map);
            return copy;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal bool inScene = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            Add(new Transform());
            Engine.objects.Add(this);
        }

        public Transform transform => (Transform)components[0];
        public bool activeSelf { get; internal set; } = true;
        public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component, new() => (T)Add(new T());

        internal Component Add(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            return c;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => new[] { this }.Concat(transform.children.SelectMany(t => t.gameObject.Tree()));

        /// <summary>
        /// A tag that no object has gives an empty array here, while Unity throws for a tag missing
        /// from its tag list.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.objects.Where(go => go.activeInHierarchy && go.tag == tag).ToArray();

        public void SetActive(bool value)
        {
            if (value == activeSelf)
                return;
            List<GameObject> wasActive = Tree().Where(go => go.activeInHierarchy).ToList();
            activeSelf = value;
            if (!inScene)
                return;
            foreach (GameObject go in value ? Tree().Where(go => go.activeInHierarchy).ToList() : wasActive)
            {
                if (value)
                    go.Activate(false);
                else
                    go.Deactivate();
            }
        }

        /// <summary>
        /// Awake once, when the object first becomes active, then OnEnable; with onlyNew, only the
        /// behaviours not yet awake.
        /// </summary>
        internal void Activate(bool onlyNew)
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                if (onlyNew && b.awake)
                    continue;
                if (!b.awake)
                {
                    b.awake = true;
                    Engine.Send(b, "Awake");
                }
                if (b.enabled)
                    Engine.Send(b, "OnEnable");
            }
        }

        void Deactivate()
        {
            foreach (Behaviour b in components.OfType<Behaviour>().ToList())
            {
                if (b.awake && b.enabled)
                    Engine.Send(b, "OnDisable");
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool enabledSelf = true;
        internal bool awake;

        public bool enabled
        {
            get => enabledSelf;
            set
            {
                if (value == enabledSelf)
                    return;
                enabledSelf = value;
                if (awake && gameObject.inScene && gameObject.activeInHierarchy)
                    Engine.Send(this, value ? "OnEnable" : "OnDisable");
            }
        }

        public bool isActiveAndEnabled => enabledSelf && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool started;
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        internal readonly List<Transform> children = new List<Transform>();
        Transform parentTransform;

        public Vector3 position
        {
            get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
            set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
        }

        public Quaternion rotation
        {
            get => parent == null ? localRotation : parent.rotation * localRotation;
            set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
        }

        public Vector3 eulerAngles
        {
            set => rotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        /// <summary>
        /// Setting the parent keeps the world position and rotation.
        /// </summary>
        public Transform parent
        {
            get => parentTransform;
            set
            {
                Vector3 p = position;
                Quaternion r = rotation;
                SetParent(value);
                position = p;
                rotation = r;
            }
        }

        /// <summary>
        /// The local position and rotation stay as they were, so the world pose moves with the new
        /// parent. Unity's one-argument SetParent instead keeps the world pose, as the parent
        /// setter here does.
        /// </summary>
        public void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle) => localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
        public void LookAt(Vector3 worldPosition, Vector3 worldUp) => rotation = Quaternion.LookRotation(worldPosition - position, worldUp);
        public Vector3 TransformDirection(Vector3 direction) => rotation * direction;
    }
}

// Stand-in for the Unity engine (UnityEngine), which is a host program and is not rebuilt: only
// what the game's code calls, plus Scene, which does the player's part (loads the opening scene,
// runs a frame: Start, then Update, then the deferred Destroy calls).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public virtual string name { get; set; }

        // Deep copy of the object's tree: components copied, references inside the tree pointed at
        // the copies, serializable fields of the game's own classes copied too.
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var copies = new Dictionary<Object, Object>();
            GameObject copy = Copy(original as GameObject ?? (original as Component).gameObject, copies);
            foreach (Component made in copies.Values.OfType<Component>().Where(c => !(c is Transform)))
            {
                for (Type type = made.GetType(); type != typeof(Object); type = type.BaseType)
                {
                    foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(made);
                        if (value is Object known && copies.TryGetValue(known, out Object to))
                        {
                            field.SetValue(made, to);
                        }
                        else if (value != null && !(value is Object) && !(value is Delegate) && field.FieldType.IsClass && field.FieldType.Assembly == typeof(Object).Assembly)
                        {
                            // Only fields whose class is defined in the game's own assembly are
                            // cloned. A List or any other library object stays shared with the
                            // original, and private fields are copied as well. Unity instead
                            // copies serialized fields, lists included, and leaves non-serialized
                            // fields at their defaults.
                            field.SetValue(made, typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(value, null));
                        }
                    }
                }
            }
            copy.name += "(Clone)";
            // The copy keeps the original's world position under its new parent, whereas Unity's
            // Instantiate with a parent keeps the local position.
            copy.transform.SetParent(parent);
            Scene.Wake(copy);
            return (T)copies[original];
        }

        private static GameObject Copy(GameObject original, Dictionary<Object, Object> copies)
        {
            var copy = new GameObject(original.name) { active = original.active };
            RectTransform from = (RectTransform)original.transform, to = (RectTransform)copy.transform;
            to.position = from.position;
            to.localScale = from.localScale;
            to.sizeDelta = from.sizeDelta;
            copies[original] = copy;
            copies[from] = to;
            foreach (Component component in original.components.Skip(1))
            {
                var clone = (Component)component.MemberwiseClone();
                if (clone is MonoBehaviour behaviour)
                {
                    behaviour.awake = behaviour.started = false;
                }
                copy.components.Add(clone);
                copies[component] = clone;
            }
            foreach (Transform child in from.children)
            {
                Copy(child.gameObject, copies).transform.SetParent(to);
            }
            return copy;
        }

        // At the end of the frame, as Unity does.
        public static void Destroy(GameObject obj)
        {
            Scene.destroyed.Add(obj);
        }

        public static void DestroyImmediate(GameObject obj)
        {
            obj.transform.SetParent(null);
            // The object is only detached and hidden; unlike with Unity, its components do not
            // afterwards compare equal to null.
            obj.active = false;
        }
    }

    public class GameObject : Object
    {
        internal bool active = true;
        internal readonly List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // Every object gets a RectTransform here, where Unity's constructor gives a plain
            // Transform.
            AddComponent<RectTransform>();
        }

        public Transform transform => (Transform)components[0];
        public GameObject gameObject => this;
        public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            active = value;
            Scene.Wake(this);
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();

        public T AddComponent<T>() where T : Component, new()
        {
            // No Awake is called here, while Unity calls Awake at once when the object is active.
            var component = new T { gameObject = this };
            components.Add(component);
            return component;
        }

        // An active object of the scene by name.
        public static GameObject Find(string name)
        {
            return Scene.roots.Select(root => Find(root.transform, name)).FirstOrDefault(found => found != null);
        }

        private static GameObject Find(Transform from, string name)
        {
            if (!from.gameObject.active) return null;
            // A name containing '/' is compared whole here, whereas Unity's GameObject.Find treats
            // it as a path.
            if (from.name == name) return from.gameObject;
            return from.children.Select(child => Find(child, name)).FirstOrDefault(found => found != null);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;
        public override string name { get => gameObject.name; set => gameObject.name = value; }

        public T GetComponent<T>() => gameObject.GetComponent<T>();

        public T GetComponentInChildren<T>(bool includeInactive = false) where T : class
        {
            if (!includeInactive && !gameObject.activeInHierarchy) return null;
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.childCount; i++)
            {
                found = transform.GetChild(i).GetComponentInChildren<T>(includeInactive);
            }
            return found;
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool awake, started;

        // Awake, Start and Update are private, so they are found by name, as Unity does.
        internal void Call(string method)
        {
            GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(this, null);
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> children = new List<Transform>();
        private Transform parentTransform;
        private Vector3 worldPosition;
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get => parentTransform; set => SetParent(value); }
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];

        // Children keep their place in the world, as with Unity's parent setter.
        public void SetParent(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public void SetSiblingIndex(int index)
        {
            parentTransform.children.Remove(this);
            parentTransform.children.Insert(index, this);
        }

        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found?.children.Find(child => child.name == part);
            }
            return found;
        }

        // World position; moving a transform moves its children with it.
        public Vector3 position
        {
            get => worldPosition;
            set => Move(value - worldPosition);
        }

        private void Move(Vector3 by)
        {
            worldPosition += by;
            children.ForEach(child => child.Move(by));
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
        /// <summary>
        /// Size always equals sizeDelta here; in Unity that holds only when the anchors meet.
        /// </summary>
        public Rect rect => new Rect { size = sizeDelta };
    }

    public struct Rect
    {
        public Vector2 size;
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Mathf.Lerp(a.x, b.x, t), Mathf.Lerp(a.y, b.y, t), Mathf.Lerp(a.z, b.z, t));
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
        public static float Abs(float value) => Math.Abs(value);
        public static int Max(int a, int b) => Math.Max(a, b);
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);
    }

    // Kept in a plain file in the working folder, so a game left and started again resumes.
    public static class PlayerPrefs
    {
        private const string FileName = "PlayerPrefs.txt";
        private static Dictionary<string, string> prefs;

        private static Dictionary<string, string> Prefs => prefs ??= File.Exists(FileName)
            ? File.ReadAllLines(FileName).Select(line => line.Split('\t')).ToDictionary(pair => pair[0], pair => pair[1])
            : new Dictionary<string, string>();

        public static int GetInt(string key, int defaultValue) => Prefs.TryGetValue(key, out string value) ? int.Parse(value) : defaultValue;
        public static void SetInt(string key, int value) => Prefs[key] = value.ToString();
        public static string GetString(string key, string defaultValue) => Prefs.TryGetValue(key, out string value) ? value : defaultValue;
        public static void SetString(string key, string value) => Prefs[key] = value;
        public static void DeleteAll() => Prefs.Clear();
        /// <summary>
        /// Only Save writes the file here; Unity also saves PlayerPrefs when the application quits.
        /// </summary>
        public static void Save() => File.WriteAllLines(FileName, Prefs.Select(pair => pair.Key + "\t" + pair.Value));
    }

    // The editor's assets: the trees Prefabs builds, kept out of the scene.
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> loaded = new Dictionary<string, GameObject>();

        public static T Load<T>(string path) where T : Object
        {
            if (!loaded.TryGetValue(path, out GameObject asset))
            {
                loaded[path] = asset = Prefabs.Build(path);
            }
            return asset as T;
        }
    }

    // The player: the open scene and its frames.
    public static class Scene
    {
        internal static readonly List<GameObject> roots = new List<GameObject>();
        internal static readonly List<GameObject> destroyed = new List<GameObject>();

        public static void Load(GameObject root)
        {
            roots.Clear();
            roots.Add(root);
            Wake(root);
        }

        // Awake for the behaviours that enter the scene active.
        internal static void Wake(GameObject obj)
        {
            Transform root = obj.transform;
            while (root.parent != null) root = root.parent;
            // An object whose root is not the loaded root counts as outside the scene, so a new
            // GameObject with no parent never gets Awake or Update. Unity, by contrast, puts every
            // new object in the active scene.
            if (!obj.activeInHierarchy || !roots.Contains(root.gameObject)) return;
            foreach (MonoBehaviour behaviour in Behaviours(obj).Where(behaviour => !behaviour.awake))
            {
                behaviour.awake = true;
                behaviour.Call("Awake");
            }
        }

        public static void Frame(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            List<MonoBehaviour> behaviours = roots.SelectMany(Behaviours).ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => !behaviour.started))
            {
                behaviour.started = true;
                behaviour.Call("Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(behaviour => behaviour.gameObject.activeInHierarchy))
            {
                behaviour.Call("Update");
            }
            destroyed.ForEach(Object.DestroyImmediate);
            destroyed.Clear();
        }

        private static IEnumerable<MonoBehaviour> Behaviours(GameObject obj)
        {
            if (!obj.active) return Enumerable.Empty<MonoBehaviour>();
            return obj.components.OfType<MonoBehaviour>().Concat(obj.transform.children.SelectMany(child => Behaviours(child.gameObject)));
        }
    }
}

// Stand-in for the Unity engine (namespace UnityEngine): only the members that the game's scripts, the example and the tests use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return (object)o != null && !o.destroyed;
        }

        public static void Destroy(Object o)
        {
            // Destruction is immediate in this stub and calls no OnDisable or OnDestroy, unlike
            // Unity, which destroys at the end of the frame and calls both.
            o.destroyed = true;
            if (o is GameObject g)
            {
                foreach (var child in g.transform.children.ToList())
                {
                    Destroy(child.gameObject);
                }
                g.components.ForEach(c => c.destroyed = true);
                g.transform.SetParent(null);
                Engine.objects.Remove(g);
            }
            else if (o is Component c)
            {
                c.gameObject.components.Remove(c);
            }
        }

        public static Object Instantiate(Object original)
        {
            // Only a prefab returned by Resources.Load can be copied here, because any other
            // object fails this cast; Unity clones any object.
            return ((Prefab)original).Build();
        }

        public static void DontDestroyOnLoad(Object target)
        {
            ((GameObject)target).transform.root.gameObject.kept = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
        public bool isActiveAndEnabled => enabled && gameObject.activeInHierarchy;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void StartCoroutine(IEnumerator routine)
        {
            // Nothing is returned here, unlike Unity, which hands back a Coroutine.
            Engine.StartCoroutine(this, routine);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
            Engine.objects.Add(this);
        }

        public Transform transform { get; }
        public bool activeSelf { get; private set; } = true;
        public bool activeInHierarchy => activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            if (component is MonoBehaviour behaviour && activeInHierarchy)
            {
                Engine.Wake(behaviour);
            }
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            bool was = activeInHierarchy;
            activeSelf = value;
            // Turning an object off calls no OnDisable in this stub, unlike Unity.
            if (!was && activeInHierarchy)
            {
                Engine.Activate(this);
            }
        }
    }

    public class Transform : Component
    {
        internal Transform parent;
        internal readonly List<Transform> children = new List<Transform>();
        public Vector3 localPosition = Vector3.zero;
        public Vector3 localScale = Vector3.one;

        public Transform root => parent == null ? this : parent.root;
        public int childCount => children.Count;

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform FindChild(string path)
        {
            var parts = path.Split('/', 2);
            var child = children.Find(c => c.gameObject.name == parts[0]);
            return parts.Length == 1 || child == null ? child : child.FindChild(parts[1]);
        }

        public void SetParent(Transform newParent)
        {
            bool was = gameObject.activeInHierarchy;
            parent?.children.Remove(this);
            parent = newParent;
            parent?.children.Add(this);
            if (!was && gameObject.activeInHierarchy)
            {
                Engine.Activate(gameObject);
            }
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class PlayerPrefs
    {
        /// <summary>
        /// Values live only in memory for the process in this stub, unlike Unity, which saves them
        /// on disk between runs.
        /// </summary>
        static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

        public static void SetInt(string key, int value)
        {
            ints[key] = value;
        }

        public static int GetInt(string key, int defaultValue = 0)
        {
            return ints.TryGetValue(key, out int value) ? value : defaultValue;
        }

        public static bool HasKey(string key)
        {
            return ints.ContainsKey(key);
        }

        public static void DeleteAll()
        {
            ints.Clear();
        }
    }

    public enum RuntimePlatform { OSXPlayer, WindowsPlayer, IPhonePlayer, LinuxPlayer }

    public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        public static RuntimePlatform platform => OperatingSystem.IsMacOS() ? RuntimePlatform.OSXPlayer
            : OperatingSystem.IsWindows() ? RuntimePlatform.WindowsPlayer : RuntimePlatform.LinuxPlayer;

        public static NetworkReachability internetReachability => NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
    }

    public class Sprite : Object
    {
    }

    // A prefab kept as text: the first line is the root, each other line a child: its name, its component types, and " = " and a Text's text.
    class Prefab : Object
    {
        internal string[] lines;

        internal GameObject Build()
        {
            GameObject root = null;
            foreach (var line in lines)
            {
                var parts = line.Split(" = ", 2);
                var words = parts[0].Split(' ');
                var go = new GameObject(root == null ? words[0] + "(Clone)" : words[0]);
                if (root == null)
                {
                    root = go;
                    root.SetActive(false);
                }
                else
                {
                    go.transform.SetParent(root.transform);
                }
                foreach (var typeName in words.Skip(1))
                {
                    var component = go.AddComponent(AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(typeName)).First(t => t != null));
                    if (component is UI.Text text)
                    {
                        text.text = parts[1];
                    }
                }
            }
            root.SetActive(true);
            return root;
        }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab");
            return File.Exists(file) ? new Prefab { name = Path.GetFileName(path), lines = File.ReadAllLines(file) } : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            if (typeof(T) != typeof(Sprite))
            {
                return Load(path) as T;
            }
            var file = Path.Combine(AppContext.BaseDirectory, "Resources", path + ".png");
            return File.Exists(file) ? new Sprite { name = Path.GetFileName(path) } as T : null;
        }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;

        public void Play()
        {
            // Only prints the object's name in this stub, while Unity plays the source's clip.
            Console.WriteLine("Sound plays: " + gameObject.name);
        }
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class AsyncOperation
    {
        public bool isDone { get; internal set; }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute
    {
    }
}

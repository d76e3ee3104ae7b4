// Stand-in for the Unity engine's host (not Unity's code): it holds the open scene, runs the frame loop
// (Awake, Start, Update, Invoke, scene loads) and takes typed input on standard input in place of a
// screen: tap, drag, drop, key, wait, screen and quit, each command followed by one frame.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    public static class Host
    {
        class PendingInvoke
        {
            public MonoBehaviour target;
            public string method;
            public double due;
        }

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<GameObject> scene_objects = new List<GameObject>();
        static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        static readonly List<MonoBehaviour> not_started = new List<MonoBehaviour>();
        static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
        static double time;
        static string data_folder;
        internal static string scene_to_load;
        internal static bool quit_requested;

        /// <summary>
        /// Application.dataPath and persistentDataPath: Data under the current directory unless set,
        /// made when missing.
        /// </summary>
        public static string DataFolder
        {
            get
            {
                string folder = data_folder ?? Path.Combine(Directory.GetCurrentDirectory(), "Data");
                Directory.CreateDirectory(folder);
                return folder;
            }
            set
            {
                data_folder = value;
                PlayerPrefs.Forget();
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            scenes[name] = build;
        }

        /// <summary>
        /// An object kept out of the scene, for Instantiate: Find never sees it and it gets no Update.
        /// </summary>
        public static GameObject Prefab(string name)
        {
            GameObject prefab = new GameObject(false, true);
            prefab.name = name;
            return prefab;
        }

        /// <summary>
        /// Opens the first scene and runs its first frame.
        /// </summary>
        public static void Start(string first_scene)
        {
            quit_requested = false;
            scene_to_load = first_scene;
            LoadPendingScene();
            Frame();
        }

        /// <summary>
        /// Opens the first scene, then runs one typed command a line until quit or the end of the input.
        /// </summary>
        public static void Run(TextReader input, string first_scene)
        {
            Start(first_scene);
            string line;
            while ((line = input.ReadLine()) != null && Command(line))
            {
            }
        }

        /// <summary>
        /// Carries out one typed command, then runs one frame. False once the program is to end.
        /// </summary>
        public static bool Command(string line)
        {
            string[] words = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
            string verb = words.Length > 0 ? words[0] : "";
            int frames = 1;
            if (verb == "quit")
            {
                return false;
            }
            if (verb == "tap" && words.Length == 2)
            {
                GameObject target = Tappable(words[1]);
                Send(target, EventTriggerType.PointerDown);
                if (target != null && !target.destroyed)
                {
                    Send(target, EventTriggerType.PointerClick);
                }
            }
            else if (verb == "drag" && words.Length == 4 && Number(words[2], out float x) && Number(words[3], out float y))
            {
                Input.mousePosition = new Vector3(x, y, 0f);
                Send(Tappable(words[1]), EventTriggerType.Drag);
            }
            else if (verb == "drop" && words.Length == 2)
            {
                Send(Tappable(words[1]), EventTriggerType.Drop);
            }
            else if (verb == "key" && words.Length == 2 && Enum.TryParse(words[1], out KeyCode key))
            {
                Input.key_down = key;
            }
            else if (verb == "wait" && words.Length == 2 && Number(words[1], out float seconds))
            {
                frames = Math.Max(1, (int)Math.Round(seconds * 60));
            }
            else if (verb == "screen" && words.Length == 1)
            {
                PrintScreen();
            }
            else if (verb != "")
            {
                Console.WriteLine("unknown command: " + line.Trim() + " (tap NAME, drag NAME X Y, drop NAME, key NAME, wait SECONDS, screen, quit)");
            }
            for (int i = 0; i < frames; i++)
            {
                Frame();
                if (quit_requested)
                {
                    break;
                }
            }
            return !quit_requested;
        }

        /// <summary>
        /// Forgets every scene, object, pending call and setting, for a fresh start in the same process.
        /// </summary>
        public static void Reset()
        {
            scenes.Clear();
            scene_objects.Clear();
            behaviours.Clear();
            not_started.Clear();
            invokes.Clear();
            time = 0;
            scene_to_load = null;
            quit_requested = false;
            Input.key_down = null;
            PlayerPrefs.Forget();
        }

        /// <summary>
        /// One frame: Start of each behaviour not yet started, in the order added; Update of each live,
        /// enabled behaviour; the Invokes that are due; then a requested scene load.
        /// </summary>
        static void Frame()
        {
            time += Time.deltaTime;
            while (not_started.Count > 0)
            {
                MonoBehaviour behaviour = not_started[0];
                not_started.RemoveAt(0);
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.ToList())
            {
                if (behaviours.Contains(behaviour) && behaviour.enabled && !not_started.Contains(behaviour))
                {
                    Call(behaviour, "Update");
                }
            }
            foreach (PendingInvoke invoke in invokes.Where(i => i.due <= time + 1e-4).OrderBy(i => i.due).ToList())
            {
                if (invokes.Remove(invoke))
                {
                    Call(invoke.target, invoke.method);
                }
            }
            Input.key_down = null;
            LoadPendingScene();
        }

        static void LoadPendingScene()
        {
            if (scene_to_load == null)
            {
                return;
            }
            string name = scene_to_load;
            scene_to_load = null;
            if (!scenes.TryGetValue(name, out Action build))
            {
                Console.WriteLine("Scene '" + name + "' couldn't be loaded because it has not been registered.");
                return;
            }
            foreach (GameObject obj in scene_objects.ToList())
            {
                obj.Remove();
            }
            build();
        }

        internal static void Added(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Add(behaviour);
                not_started.Add(behaviour);
                Call(behaviour, "Awake");
            }
        }

        internal static void Forget(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                behaviours.Remove(behaviour);
                not_started.Remove(behaviour);
                invokes.RemoveAll(i => i.target == behaviour);
            }
        }

        internal static void AddInvoke(MonoBehaviour target, string method, float delay)
        {
            invokes.Add(new PendingInvoke { target = target, method = method, due = time + delay });
        }

        /// <summary>
        /// Calls a behaviour's method of that name that takes no arguments, if it has one. An exception
        /// is logged and the game goes on, as in Unity.
        /// </summary>
        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            if (info == null)
            {
                if (method != "Awake" && method != "Start" && method != "Update")
                {
                    Console.WriteLine("Trying to Invoke method: " + behaviour.GetType().Name + "." + method + " couldn't be called.");
                }
                return;
            }
            Safely(() => info.Invoke(behaviour, null));
        }

        static void Safely(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception cause = e is TargetInvocationException && e.InnerException != null ? e.InnerException : e;
                Console.WriteLine(cause.GetType().Name + ": " + cause.Message + Environment.NewLine + cause.StackTrace);
            }
        }

        /// <summary>
        /// Only an object whose Image is enabled takes the pointer.
        /// </summary>
        static GameObject Tappable(string name)
        {
            GameObject target = scene_objects.FirstOrDefault(obj => obj.name == name && obj.GetComponent<Image>()?.enabled == true);
            if (target == null)
            {
                Console.WriteLine("nothing named " + name + " can be tapped");
            }
            return target;
        }

        static void Send(GameObject target, EventTriggerType type)
        {
            if (target == null)
            {
                return;
            }
            PointerEventData data = new PointerEventData { pointerEnter = target };
            foreach (EventTrigger trigger in target.components.OfType<EventTrigger>().ToList())
            {
                foreach (EventTrigger.Entry entry in trigger.triggers.Where(e => e.eventID == type).ToList())
                {
                    Safely(() => entry.callback.Invoke(data));
                }
            }
        }

        /// <summary>
        /// Each object that shows an enabled Image or text: its name, local position, its alpha when
        /// below 1, its scale when not 1, and its text.
        /// </summary>
        static void PrintScreen()
        {
            Console.WriteLine("-- screen --");
            foreach (GameObject obj in scene_objects)
            {
                Graphic graphic = obj.components.OfType<Graphic>().FirstOrDefault(g => g.enabled);
                if (graphic == null)
                {
                    continue;
                }
                Vector3 pos = obj.transform.localPosition;
                Vector3 scale = obj.transform.localScale;
                string line = obj.name + " (" + Format(pos.x) + ", " + Format(pos.y) + ")";
                if (Format(graphic.color.a) != "1")
                {
                    line += " alpha " + Format(graphic.color.a);
                }
                if (Format(scale.x) != "1" || Format(scale.y) != "1")
                {
                    line += " scale (" + Format(scale.x) + ", " + Format(scale.y) + ")";
                }
                if (graphic is TextMeshProUGUI text)
                {
                    line += " \"" + text.text + "\"";
                }
                Console.WriteLine(line);
            }
        }

        static string Format(float value)
        {
            return value.ToString("0.##", CultureInfo.InvariantCulture);
        }

        static bool Number(string word, out float value)
        {
            return float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out value);
        }
    }
}

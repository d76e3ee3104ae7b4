// Stand-in for the Unity engine (not Unity's code): the scene objects and components that the game's
// scripts call, written from those calls. The host's part (the frame loop) is in Host.cs.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        string object_name = "";

        public virtual string name { get => object_name; set => object_name = value; }

        /// <summary>
        /// Copies a prefab (or a scene object) with its components into the scene as "NAME(Clone)",
        /// at the given position.
        /// </summary>
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            if (original is not GameObject source)
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject copy = new GameObject(true, false);
            copy.name = source.name + "(Clone)";
            foreach (Component component in source.components)
            {
                copy.Attach(component.CopyFor(copy));
            }
            copy.transform.localPosition = position;
            return (T)(Object)copy;
        }

        /// <summary>
        /// Removes a scene object with its children, their behaviours and their pending Invokes.
        /// Null, or an object already gone, is left alone.
        /// </summary>
        public static void Destroy(Object obj)
        {
            (obj as GameObject)?.Remove();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool in_scene;
        internal bool destroyed;

        /// <summary>
        /// A new object goes into the open scene, as in Unity.
        /// </summary>
        public GameObject() : this(true, true)
        {
        }

        internal GameObject(bool in_scene_flg, bool with_transform)
        {
            in_scene = in_scene_flg;
            if (in_scene)
            {
                Host.scene_objects.Add(this);
            }
            if (with_transform)
            {
                Attach(new RectTransform());
            }
        }

        public Transform transform => (Transform)components[0];

        public GameObject gameObject => this;

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T();
            Attach(component);
            return component;
        }

        public static GameObject Find(string name)
        {
            return Host.scene_objects.FirstOrDefault(obj => obj.name == name);
        }

        internal void Attach(Component component)
        {
            component.game_object = this;
            components.Add(component);
            if (in_scene)
            {
                Host.Added(component);
            }
        }

        internal void Remove()
        {
            if (destroyed)
            {
                return;
            }
            destroyed = true;
            foreach (Transform child in transform.children.ToList())
            {
                child.gameObject.Remove();
            }
            transform.SetParent(null);
            Host.scene_objects.Remove(this);
            foreach (Component component in components)
            {
                Host.Forget(component);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject game_object;

        public GameObject gameObject => game_object;

        public Transform transform => game_object.transform;

        /// <summary>
        /// A component's name is its object's name, as in Unity: renaming one renames the other.
        /// </summary>
        public override string name { get => game_object.name; set => game_object.name = value; }

        public T GetComponent<T>()
        {
            return game_object.GetComponent<T>();
        }

        /// <summary>
        /// Searches this object first, then its children, depth first.
        /// </summary>
        public T GetComponentInChildren<T>()
        {
            T found = GetComponent<T>();
            for (int i = 0; found == null && i < transform.children.Count; i++)
            {
                found = transform.children[i].GetComponentInChildren<T>();
            }
            return found;
        }

        internal virtual Component CopyFor(GameObject owner)
        {
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        /// <summary>
        /// Calls this behaviour's method of that name, with no arguments, after the given game time.
        /// </summary>
        public void Invoke(string methodName, float time)
        {
            Host.AddInvoke(this, methodName, time);
        }
    }

    /// <summary>
    /// Every object here is a UI object, so its transform is a RectTransform. Parents all sit at the
    /// origin with scale 1, so a local position is kept as it is when the parent changes.
    /// </summary>
    public class Transform : Component
    {
        internal Transform parent;
        internal List<Transform> children = new List<Transform>();

        public Vector3 localPosition { get; set; }

        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        public void SetParent(Transform p, bool worldPositionStays)
        {
            parent?.children.Remove(this);
            parent = p;
            parent?.children.Add(this);
        }

        internal override Component CopyFor(GameObject owner)
        {
            Transform copy = (Transform)base.CopyFor(owner);
            copy.parent = null;
            copy.children = new List<Transform>();
            return copy;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }
}

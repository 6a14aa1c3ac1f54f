// Stand-in for Unity's GameObject: name, tag, layer, activation, components, Find and SendMessage.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class GameObject : Object
    {
        /// <summary>
        /// Any string is stored, unlike Unity, where setting a tag that is not defined in the
        /// project throws.
        /// </summary>
        public string tag = "Untagged";
        public int layer;
        internal bool active = true;
        internal bool prefab;
        internal int sceneIndex;
        internal readonly List<Component> components = new List<Component>();

        public Transform transform { get; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            sceneIndex = Engine.NewObjectScene;
            transform = new Transform();
            Attach(transform);
            Engine.objects.Add(this);
        }

        public GameObject gameObject { get { return this; } }

        internal GameObject root { get { return transform.root.gameObject; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (!t.gameObject.active) return false;
                return !root.prefab && !destroyed;
            }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            bool was = activeInHierarchy;
            active = value;
            if (!was && activeInHierarchy) Engine.Activate(this);
            else if (was) Engine.StopRoutinesOfInactive();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (activeInHierarchy) Engine.Wake(c);
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
                if (c is T found) return found;
            return default;
        }

        public T[] GetComponents<T>() { return components.OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>()
        {
            T[] all = GetComponentsInChildren<T>();
            return all.Length > 0 ? all[0] : default;
        }

        public T[] GetComponentsInChildren<T>()
        {
            var found = new List<T>();
            Collect(transform, found);
            return found.ToArray();
        }

        static void Collect<T>(Transform t, List<T> found)
        {
            if (!t.gameObject.activeInHierarchy) return;
            foreach (Component c in t.gameObject.components)
                if (c is T match) found.Add(match);
            foreach (Transform child in t.children) Collect(child, found);
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) return found;
            }
            return default;
        }

        public bool CompareTag(string tag) { return this.tag == tag; }

        /// <summary>
        /// The first active object in the world with that name.
        /// </summary>
        public static GameObject Find(string name)
        {
            // Only the object name is compared, unlike Unity, which reads a name containing '/' as
            // a path through the hierarchy.
            foreach (GameObject go in Engine.objects)
                if (go.name == name && go.activeInHierarchy) return go;
            return null;
        }

        /// <summary>
        /// Calls the method of that name, private ones too, on each script of this object.
        /// </summary>
        public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            bool received = false;
            foreach (Component c in components.ToArray())
            {
                MethodInfo m = Engine.FindMethod(c.GetType(), methodName);
                if (!(c is MonoBehaviour) || m == null) continue;
                received = true;
                Engine.Invoke(c, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            // Throws when no script takes the message, unlike Unity, which logs an error and
            // carries on.
            if (!received && options == SendMessageOptions.RequireReceiver) throw new MissingMethodException(name + " has no receiver for " + methodName);
        }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }
}

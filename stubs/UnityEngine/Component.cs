// Stand-ins for Unity's Component, Behaviour, Transform and MonoBehaviour (Invoke and coroutines by
// method name).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return gameObject.GetComponentsInChildren<T>(); }

        public T GetComponentInParent<T>() { return gameObject.GetComponentInParent<T>(); }

        public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    /// <summary>
    /// World positions are kept; children follow their parent when it moves.
    /// </summary>
    public class Transform : Component
    {
        Vector3 worldPosition;
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        /// <summary>
        /// localScale is only stored and does not scale children or their placement, unlike Unity,
        /// where a parent's scale carries into its children's world size and position.
        /// </summary>
        public Vector3 localScale = new Vector3(1, 1, 1);

        public Vector3 position
        {
            get { return worldPosition; }
            set
            {
                Vector3 delta = value - worldPosition;
                worldPosition = value;
                foreach (Transform child in children) child.position += delta;
            }
        }

        public Transform parent { get { return parentTransform; } }

        internal Transform root { get { return parentTransform == null ? this : parentTransform.root; } }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index) { return children[index]; }

        public void SetParent(Transform p)
        {
            if (parentTransform != null) parentTransform.children.Remove(this);
            parentTransform = p;
            if (p != null) p.children.Add(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;

        public void Invoke(string methodName, float time) { Engine.Schedule(this, methodName, time); }

        public void CancelInvoke(string methodName) { Engine.invokes.RemoveAll(i => i.target == this && i.method == methodName); }

        /// <summary>
        /// The coroutine starts even on an inactive object, unlike Unity, which refuses with an
        /// error. A method name the type lacks throws here instead of only being logged.
        /// </summary>
        public Coroutine StartCoroutine(string methodName)
        {
            var routine = (IEnumerator)Engine.Invoke(this, Engine.FindMethod(GetType(), methodName), null);
            return Engine.StartRoutine(this, routine, methodName);
        }

        public void StopCoroutine(string methodName) { Engine.routines.RemoveAll(r => r.owner == this && r.method == methodName); }
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string method;
        internal int frame;
        internal long at;
    }

    public class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
}

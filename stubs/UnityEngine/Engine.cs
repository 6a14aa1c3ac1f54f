// Part of the Unity stand-in: the engine's own loop, which Unity gives no name. The host calls the
// public members (run frames, make a prefab, set touches, the build list, a clean world); the rest
// of the stand-in calls the internal ones.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine
{
    public static class Engine
    {
        internal class Invocation
        {
            internal MonoBehaviour target;
            internal string method;
            internal long due;
        }

        /// <summary>
        /// Every frame lasts exactly this long and runs exactly one fixed step. Unity's frames vary
        /// in length, and each runs as many fixed steps (zero, one or several) as
        /// Time.fixedDeltaTime fits into the elapsed time.
        /// </summary>
        const float FrameSeconds = 0.02f;
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        internal static readonly List<Coroutine> routines = new List<Coroutine>();
        static readonly List<MonoBehaviour> toStart = new List<MonoBehaviour>();
        static readonly List<(Object obj, long due)> destroys = new List<(Object, long)>();
        static readonly List<Component> pending = new List<Component>();
        static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static bool loading;
        static int loadingScene;
        internal static long now;
        internal static int frame;
        static Touch[] nextTouches = new Touch[0];

        internal static int NewObjectScene { get { return loading ? loadingScene : SceneManager.active.buildIndex; } }

        /// <summary>
        /// Every object in the world (prefabs left out), in the order made.
        /// </summary>
        public static List<GameObject> Objects { get { return objects.Where(go => !go.root.prefab).ToList(); } }

        public static void SetBuildList(params string[] scenes) { SceneManager.buildList = scenes; }

        /// <summary>
        /// Keeps the object and its children outside every scene: they get no messages, Find does
        /// not see them, and their clones are live.
        /// </summary>
        public static GameObject Prefab(GameObject go)
        {
            go.prefab = true;
            return go;
        }

        /// <summary>
        /// Touches that Input reports in the next frame only.
        /// </summary>
        public static void SetTouches(params Touch[] touches) { nextTouches = touches; }

        /// <summary>
        /// A clean world: every object gone, time and input back to their start.
        /// </summary>
        public static void Reset()
        {
            foreach (GameObject go in objects.ToArray()) MarkDestroyed(go);
            invokes.Clear();
            routines.Clear();
            toStart.Clear();
            destroys.Clear();
            pending.Clear();
            now = 0;
            frame = 0;
            Time.timeScale = 1;
            nextTouches = new Touch[0];
            Input.touches = nextTouches;
            SceneManager.Clear();
            CrossPlatformInputManager.Clear();
        }

        public static int FramesIn(float seconds) { return (int)Math.Round(seconds / FrameSeconds); }

        public static void Step(int frames = 1)
        {
            for (int n = 0; n < frames; n++)
            {
                frame++;
                Input.touches = nextTouches;
                nextTouches = new Touch[0];
                foreach (MonoBehaviour mb in toStart.ToArray())
                {
                    if (mb.destroyed) toStart.Remove(mb);
                    if (mb.destroyed || !mb.enabled || !mb.gameObject.activeInHierarchy) continue;
                    toStart.Remove(mb);
                    mb.started = true;
                    Call(mb, "Start");
                }
                // Any timeScale above 0 still gives one full fixed step per frame, so at 0.5
                // physics moves twice as far per scaled second as Update time does. Unity spaces
                // fixed steps by scaled time, so its physics slows along with the rest of the
                // game.
                if (Time.timeScale > 0)
                {
                    Time.deltaTime = FrameSeconds;
                    Each("FixedUpdate");
                    foreach (Rigidbody2D rb in Live<Rigidbody2D>()) rb.Step(FrameSeconds);
                    foreach (HingeJoint2D hinge in Live<HingeJoint2D>()) hinge.Step(FrameSeconds);
                }
                Time.deltaTime = FrameSeconds * Time.timeScale;
                now += Ticks(Time.deltaTime);
                Each("Update");
                for (Invocation due = NextDue(); due != null; due = NextDue())
                {
                    invokes.Remove(due);
                    if (!due.target.destroyed) Invoke(due.target, FindMethod(due.target.GetType(), due.method), null);
                }
                foreach (Coroutine r in routines.ToArray())
                {
                    if (!routines.Contains(r)) continue;
                    if (r.owner.destroyed || !r.owner.gameObject.activeInHierarchy) routines.Remove(r);
                    else if (r.frame <= frame && r.at <= now) Advance(r);
                }
                SceneManager.LoadPending();
                foreach ((Object obj, long due) d in destroys.ToArray())
                {
                    if (d.due > now) continue;
                    destroys.Remove(d);
                    DestroyNow(d.obj);
                }
            }
        }

        static Invocation NextDue()
        {
            return invokes.Where(i => i.due <= now).OrderBy(i => i.due).FirstOrDefault();
        }

        internal static long Ticks(float seconds) { return (long)Math.Round(seconds * 1000000.0); }

        internal static List<T> Live<T>()
        {
            var found = new List<T>();
            foreach (GameObject go in objects.ToArray())
                if (go.activeInHierarchy)
                    foreach (Component c in go.components)
                        if (c is T match) found.Add(match);
            return found;
        }

        static void Each(string method)
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>())
                if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy) Call(mb, method);
        }

        internal static void Quit()
        {
            foreach (MonoBehaviour mb in Live<MonoBehaviour>()) Call(mb, "OnApplicationQuit");
        }

        internal static MethodInfo FindMethod(Type type, string name)
        {
            if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
            for (Type t = type; t != null && found == null; t = t.BaseType)
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                    .FirstOrDefault(m => m.Name == name);
            return methods[(type, name)] = found;
        }

        static void Call(MonoBehaviour mb, string name)
        {
            MethodInfo m = FindMethod(mb.GetType(), name);
            // An IEnumerator Start only has its iterator created here, so none of its body runs,
            // whereas Unity runs such a Start as a coroutine.
            if (m != null && m.GetParameters().Length == 0) Invoke(mb, m, null);
        }

        internal static object Invoke(object target, MethodInfo m, object[] args)
        {
            try
            {
                return m.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                // An exception from a message is rethrown with its own stack and ends the Step
                // call, while Unity logs it and goes on with the frame's other scripts.
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                throw;
            }
        }

        internal static void Schedule(MonoBehaviour target, string method, float seconds)
        {
            invokes.Add(new Invocation { target = target, method = method, due = now + Ticks(seconds) });
        }

        internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator routine, string method)
        {
            var r = new Coroutine { owner = owner, routine = routine, method = method };
            routines.Add(r);
            Advance(r);
            return r;
        }

        static void Advance(Coroutine r)
        {
            if (!r.routine.MoveNext())
            {
                routines.Remove(r);
                return;
            }
            r.frame = frame + 1;
            // Any other yielded value, a started Coroutine included, resumes the routine on the
            // next frame, whereas Unity waits for a yielded Coroutine to finish.
            r.at = r.routine.Current is WaitForSeconds wait ? now + Ticks(wait.seconds) : 0;
        }

        internal static void StopRoutinesOfInactive()
        {
            routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
        }

        /// <summary>
        /// Awake when first active, then OnEnable; Start waits for the next frame.
        /// </summary>
        internal static void Wake(Component c)
        {
            if (loading) pending.Add(c);
            else if (c is MonoBehaviour mb) Enable(mb);
        }

        static void Enable(MonoBehaviour mb)
        {
            if (!mb.awoken)
            {
                mb.awoken = true;
                Call(mb, "Awake");
            }
            if (!mb.enabled || mb.destroyed) return;
            Call(mb, "OnEnable");
            if (!mb.started && !toStart.Contains(mb)) toStart.Add(mb);
        }

        internal static void Activate(GameObject root)
        {
            foreach (Transform t in Tree(root.transform))
            {
                if (!t.gameObject.activeInHierarchy) continue;
                foreach (Component c in t.gameObject.components.ToArray())
                    if (c is MonoBehaviour) Wake(c);
            }
        }

        static List<Transform> Tree(Transform t)
        {
            var all = new List<Transform> { t };
            foreach (Transform child in t.children) all.AddRange(Tree(child));
            return all;
        }

        /// <summary>
        /// Runs the scene's loaded handler; the objects it makes belong to that scene and wake once
        /// all of them are made.
        /// </summary>
        internal static void Load(int sceneIndex, Action raise)
        {
            loading = true;
            loadingScene = sceneIndex;
            try
            {
                raise();
            }
            finally
            {
                loading = false;
            }
            Component[] made = pending.ToArray();
            pending.Clear();
            foreach (Component c in made)
                if (c is MonoBehaviour mb && !mb.awoken && !mb.destroyed && mb.gameObject.activeInHierarchy) Enable(mb);
        }

        /// <summary>
        /// At a Single load: every object not kept by DontDestroyOnLoad.
        /// </summary>
        internal static void DestroyScenes()
        {
            foreach (GameObject go in objects.ToArray())
                if (go.transform.parent == null && go.sceneIndex != -1) DestroyNow(go);
        }

        internal static void Destroy(Object obj, float seconds)
        {
            if (!ReferenceEquals(obj, null)) destroys.Add((obj, now + Ticks(seconds)));
        }

        /// <summary>
        /// Destroyed components get no OnDisable or OnDestroy, unlike Unity, which calls both on
        /// them.
        /// </summary>
        static void DestroyNow(Object obj)
        {
            if (obj.destroyed) return;
            if (obj is GameObject go)
            {
                MarkDestroyed(go);
                go.transform.SetParent(null);
            }
            else if (obj is Component c)
            {
                c.destroyed = true;
                c.gameObject.components.Remove(c);
            }
            else obj.destroyed = true;
        }

        static void MarkDestroyed(GameObject go)
        {
            go.destroyed = true;
            objects.Remove(go);
            foreach (Component c in go.components) c.destroyed = true;
            foreach (Transform child in go.transform.children) MarkDestroyed(child.gameObject);
        }
    }
}

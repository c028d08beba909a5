// Stand-in for the Unity engine: the frame loop and the host's entry points (the stand-in's own API, not Unity's).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs scenes and behaviours on one thread with no rendering: BeginScene and EndScene bracket
    /// a scene load, and each Frame call is one tick.
    /// </summary>
    public static class Engine
    {
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<KeyValuePair<Object, double>> doomed = new List<KeyValuePair<Object, double>>();
        static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();
        internal static bool loading, inFrame;
        internal static int pendingLevel = -1;

        // Application.LoadLevel hands the index here (at once, or at the end of the frame when called during one).
        public static Action<int> onLoadLevel;
        public static bool quit;
        // What an outside SDK raises once the current call has returned: run at the start of the next frame.
        internal static Action nextFrame;

        // The scene's root objects in creation order.
        public static List<GameObject> roots => objects.FindAll(g => g.tr.m_Parent is null);

        // Destroys everything and starts loading a scene: Awake/OnEnable wait for EndScene.
        public static void BeginScene()
        {
            foreach (GameObject g in roots) Kill(g);
            objects.Clear();
            coroutines.Clear();
            doomed.Clear();
            Time.timeSinceLevelLoad = 0f;
            loading = true;
        }

        // Ends loading: Awake then OnEnable for each behaviour of each active object, in creation order.
        public static void EndScene()
        {
            loading = false;
            foreach (GameObject g in objects.ToArray())
                if (!g.dead && g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray()) if (c is Behaviour b) b.Sync();
        }

        /// <summary>
        /// A tick calls Start, Update, coroutines and LateUpdate but never FixedUpdate, which Unity
        /// also runs, and time advances by dt rather than by the real clock.
        /// </summary>
        public static void Frame(float dt = 1f / 60f)
        {
            inFrame = true;
            Time.Advance(dt);
            Action raise = nextFrame;
            nextFrame = null;
            raise?.Invoke();
            foreach (MonoBehaviour b in Live())
            {
                if (b.started || !b.live || b.dead) continue;
                b.started = true;
                if (Call(b, "Start") is IEnumerator e) b.StartCoroutine(e);
            }
            foreach (MonoBehaviour b in Live()) if (b.started && b.live && !b.dead) Call(b, "Update");
            foreach (Coroutine c in coroutines.ToArray())
            {
                if (c.done) continue;
                if (c.owner.dead || !c.owner.go.activeInHierarchy) c.done = true;
                else if (c.frame != Time.frameCount && c.Ready) c.Step();
            }
            coroutines.RemoveAll(c => c.done);
            foreach (MonoBehaviour b in Live()) if (b.started && b.live && !b.dead) Call(b, "LateUpdate");
            foreach (var d in doomed.FindAll(d => d.Value <= Time.timeD + 1e-6))
            {
                doomed.Remove(d);
                Kill(d.Key);
            }
            inFrame = false;
            if (pendingLevel >= 0)
            {
                int level = pendingLevel;
                pendingLevel = -1;
                onLoadLevel?.Invoke(level);
            }
            Input.EndFrame();
        }

        public static void SendApplicationPause(bool paused) => Broadcast("OnApplicationPause", paused);
        public static void SendApplicationFocus(bool focus) => Broadcast("OnApplicationFocus", focus);

        // Calls a message (e.g. "OnApplicationFocus") on every awake behaviour of every active object that declares it.
        public static void Broadcast(string message, params object[] args)
        {
            foreach (GameObject g in objects.ToArray())
                if (!g.dead && g.activeInHierarchy)
                    foreach (Component c in g.comps.ToArray()) if (c is Behaviour b && b.awoken) Call(b, message, args);
        }

        static List<MonoBehaviour> Live()
        {
            var l = new List<MonoBehaviour>();
            foreach (GameObject g in objects) foreach (Component c in g.comps) if (c is MonoBehaviour m && m.live) l.Add(m);
            return l;
        }

        // Finds a message by name on the concrete type or its bases, private ones included, as Unity does.
        internal static object Call(Behaviour b, string name, params object[] args)
        {
            Type type = b.GetType();
            if (!methods.TryGetValue((type, name, args.Length), out MethodInfo m))
            {
                Type[] sig = Array.ConvertAll(args, a => a?.GetType() ?? typeof(object));
                for (Type t = type; m == null && t != typeof(Behaviour); t = t.BaseType)
                    m = t.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, sig, null);
                methods[(type, name, args.Length)] = m;
            }
            if (m == null) return null;
            try { return m.Invoke(b, args); }
            catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
            return null;
        }

        internal static void SyncTree(GameObject g)
        {
            if (loading) return;
            foreach (Component c in g.comps.ToArray()) if (c is Behaviour b) b.Sync();
            foreach (Transform ch in g.tr.children.ToArray()) SyncTree(ch.go);
        }

        internal static void StopCoroutines(Behaviour b)
        {
            foreach (Coroutine c in coroutines) if (ReferenceEquals(c.owner, b)) c.done = true;
        }

        internal static void MarkDestroy(Object o, float t) => doomed.Add(new KeyValuePair<Object, double>(o, Time.timeD + t));

        internal static void Kill(Object o)
        {
            if (o.dead) return;
            if (o is GameObject g)
            {
                var all = new List<GameObject>();
                Gather(g, all);
                foreach (GameObject x in all) foreach (Component c in x.comps.ToArray()) Disable(c);
                foreach (GameObject x in all) foreach (Component c in x.comps.ToArray()) Retire(c);
                g.tr.m_Parent?.children.Remove(g.tr);
                foreach (GameObject x in all)
                {
                    x.dead = true;
                    foreach (Component c in x.comps) c.dead = true;
                }
                objects.RemoveAll(x => x.dead);
            }
            else if (o is Component c)
            {
                // Destroying a Transform does nothing here, whereas Unity refuses and logs an
                // error.
                if (c is Transform) return;
                Disable(c);
                Retire(c);
                c.go.comps.Remove(c);
                c.dead = true;
            }
            else o.dead = true;
        }

        static void Gather(GameObject g, List<GameObject> all)
        {
            all.Add(g);
            foreach (Transform ch in g.tr.children) Gather(ch.go, all);
        }

        static void Disable(Component c)
        {
            if (c is Behaviour b && b.live) { b.live = false; Call(b, "OnDisable"); }
        }

        static void Retire(Component c)
        {
            if (!(c is Behaviour b)) return;
            StopCoroutines(b);
            if (b.awoken) Call(b, "OnDestroy");
        }
    }
}

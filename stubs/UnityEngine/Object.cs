// Stand-in for the Unity engine: Object (with Unity's "fake null"), Instantiate, GameObject, Component,
// Behaviour, MonoBehaviour, coroutines and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        internal bool dead;
        string m_Name = "";

        public virtual string name { get => m_Name; set => m_Name = value; }
        public override string ToString() => name + " (" + GetType().FullName + ")";

        static bool IsNull(Object o) => o is null || o.dead;
        public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object o) => o is Object x ? this == x : o == null && dead;
        public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

        public static void Destroy(Object obj, float t = 0f) { if (!IsNull(obj)) Engine.MarkDestroy(obj, t); }

        public static T Instantiate<T>(T original) where T : Object => (T)Copy(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Copy(original, position, rotation);

        static Object Copy(Object original, Vector3? pos, Quaternion? rot)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original is Component oc ? oc.go : original as GameObject;
            if (src is null)
            {
                // A prefab that is not a GameObject or Component is copied here with
                // MemberwiseClone (Materials through their copy constructor), so every field is
                // copied and references are shared. Unity's Instantiate copies only the serialized
                // fields.
                Object o = original is Material m ? new Material(m) : (Object)original.MemberwiseClone();
                o.name = original.name + "(Clone)";
                return o;
            }
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject g = CloneTree(src, map);
            foreach (var kv in map) if (kv.Key is Component) CopyFields(kv.Key, kv.Value, map, 0);
            g.name = src.name + "(Clone)";
            Transform t = g.tr;
            if (pos.HasValue) { t.position = pos.Value; t.rotation = rot.Value; }
            Engine.SyncTree(g);
            return map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name) { m_Active = src.m_Active, layer = src.layer };
            map[src] = g;
            foreach (Component c in src.comps)
                map[c] = c is Transform ? g.ReplaceTransform(c.GetType()) : g.Create(c.GetType());
            foreach (Transform ch in src.tr.children)
            {
                Transform ct = CloneTree(ch.go, map).tr;
                ct.m_Parent = g.tr;
                g.tr.children.Add(ct);
            }
            return g;
        }

        // Unity copies serialized fields only: public or [SerializeField], not static, readonly or [NonSerialized],
        // of a serializable type. References into the copied hierarchy are pointed at the copies.
        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            for (Type t = src.GetType(); t != null && t != typeof(Object) && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serialized(f.FieldType)) continue;
                    if (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                        f.SetValue(dst, CopyValue(f.GetValue(src), map, depth));
                }
            }
        }

        static bool Serialized(Type t)
        {
            if (t.IsArray) return t.GetArrayRank() == 1 && Serialized(t.GetElementType());
            if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && Serialized(t.GetGenericArguments()[0]);
            return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || typeof(Events.UnityEventBase).IsAssignableFrom(t) ||
                (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Assembly != typeof(object).Assembly);
        }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                case null: return null;
                case Object o: return map.TryGetValue(o, out Object m) ? m : o;
                case Array a:
                    Array na = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                    for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map, depth), i);
                    return na;
                case IList l when v.GetType().IsGenericType:
                    var nl = (IList)Activator.CreateInstance(v.GetType());
                    foreach (object x in l) nl.Add(CopyValue(x, map, depth));
                    return nl;
                case Events.UnityEventBase e:
                    return e.Clone(x => x is Object ox && map.TryGetValue(ox, out Object mx) ? mx : x);
            }
            Type t = v.GetType();
            // Past nesting depth 7, or when no instance can be created, the original object is
            // shared rather than copied. Unity copies serializable class fields by value.
            if (t.IsValueType || t == typeof(string) || t.Assembly == typeof(Object).Assembly || depth >= 7) return v;
            object n;
            try { n = Activator.CreateInstance(t, true); }
            catch (Exception) { return v; }
            CopyFields(v, n, map, depth + 1);
            return n;
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> comps = new List<Component>();
        internal Transform tr;
        internal bool m_Active = true;
        public int layer;

        public GameObject() : this("New Game Object") { }
        public GameObject(string name)
        {
            this.name = name;
            tr = (Transform)Create(typeof(Transform));
            Engine.objects.Add(this);
        }

        public Transform transform => tr;
        public GameObject gameObject => this;
        public bool activeSelf => m_Active;
        public bool activeInHierarchy => m_Active && !dead && (tr.m_Parent is null || tr.m_Parent.go.activeInHierarchy);

        public void SetActive(bool value)
        {
            if (m_Active == value) return;
            m_Active = value;
            Engine.SyncTree(this);
        }

        internal Component Create(Type t)
        {
            var c = (Component)Activator.CreateInstance(t, true);
            c.go = this;
            comps.Add(c);
            return c;
        }

        // A Transform may be swapped for a RectTransform (or back) keeping its place in the hierarchy.
        internal Transform ReplaceTransform(Type t)
        {
            if (tr.GetType() == t) return tr;
            var n = (Transform)Activator.CreateInstance(t, true);
            n.go = this;
            n.m_LocalPosition = tr.m_LocalPosition;
            n.m_LocalRotation = tr.m_LocalRotation;
            n.m_LocalScale = tr.m_LocalScale;
            n.m_Parent = tr.m_Parent;
            n.children = tr.children;
            foreach (Transform ch in n.children) ch.m_Parent = n;
            if (n.m_Parent is not null) n.m_Parent.children[n.m_Parent.children.IndexOf(tr)] = n;
            comps[comps.IndexOf(tr)] = n;
            tr.dead = true;
            return tr = n;
        }

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
        public Component AddComponent(Type t)
        {
            foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.m_Type0) is null) AddComponent(r.m_Type0);
            if (typeof(Transform).IsAssignableFrom(t)) return ReplaceTransform(t);
            Component c = Create(t);
            if (c is Behaviour b) b.Sync();
            return c;
        }

        public T GetComponent<T>() { foreach (Component c in comps) if (c is T t) return t; return default; }
        public Component GetComponent(Type t) { foreach (Component c in comps) if (t.IsInstanceOfType(c)) return c; return null; }
        public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in comps) if (c is T t) l.Add(t); return l.ToArray(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, l, includeInactive); return l.ToArray(); }

        static void Collect<T>(GameObject g, List<T> l, bool includeInactive)
        {
            if (!includeInactive && !g.activeInHierarchy) return;
            foreach (Component c in g.comps) if (c is T t) l.Add(t);
            foreach (Transform ch in g.tr.children) Collect(ch.go, l, includeInactive);
        }

        // An active object by name, or by path ("a/b/c" matches c under b under a; a leading "/" anchors at a root).
        public static GameObject Find(string name)
        {
            string[] parts = name.TrimStart('/').Split('/');
            foreach (GameObject g in Engine.objects)
            {
                if (g.name != parts[parts.Length - 1] || !g.activeInHierarchy) continue;
                Transform t = g.tr;
                int i = parts.Length - 1;
                while (i > 0 && t.m_Parent is not null && t.m_Parent.go.name == parts[i - 1]) { t = t.m_Parent; i--; }
                if (i == 0 && (!name.StartsWith("/") || t.m_Parent is null)) return g;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject => go;
        public Transform transform => go.tr;
        public override string name { get => go.name; set => go.name = value; }
        // Unity's old alias for the object's active state.
        public bool active { get => go.activeSelf; set => go.SetActive(value); }

        public T GetComponent<T>() => go.GetComponent<T>();
        public T[] GetComponents<T>() => go.GetComponents<T>();
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        internal bool awoken, started, live;

        /// <summary>
        /// Read-only here, unlike Unity's Behaviour.enabled, which can also be set to enable or
        /// disable the component.
        /// </summary>
        public bool enabled => m_Enabled;
        public bool isActiveAndEnabled => m_Enabled && !dead && go.activeInHierarchy;

        // Brings the messages up to date with the active state: Awake once on first activation, then
        // OnEnable/OnDisable as "enabled and active in hierarchy" changes. Nothing while a scene loads.
        internal void Sync()
        {
            if (Engine.loading || dead) return;
            bool act = go.activeInHierarchy;
            if (act && !awoken)
            {
                awoken = true;
                Engine.Call(this, "Awake");
                act = !dead && go.activeInHierarchy;
            }
            if (!act) Engine.StopCoroutines(this);
            bool want = act && m_Enabled;
            if (want == live) return;
            live = want;
            Engine.Call(this, want ? "OnEnable" : "OnDisable");
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(this, routine);
            Engine.coroutines.Add(co);
            co.Step();
            return co;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    // A running coroutine: a stack of enumerators (a yielded IEnumerator runs nested) and what it waits for.
    public sealed class Coroutine
    {
        internal readonly MonoBehaviour owner;
        internal bool done;
        internal int frame;
        readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        object wait;
        double until;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            stack.Push(routine);
        }

        internal bool Ready => wait is WaitForSeconds ? Time.timeD >= until - 1e-6 : !(wait is Coroutine c) || c.done;

        internal void Step()
        {
            frame = Time.frameCount;
            while (!done && stack.Count > 0)
            {
                IEnumerator e = stack.Peek();
                bool more;
                try { more = e.MoveNext(); }
                catch (Exception ex) { Debug.LogException(ex); break; }
                if (!more) { stack.Pop(); continue; }
                wait = e.Current;
                if (wait is IEnumerator sub) { stack.Push(sub); continue; }
                if (wait is WaitForSeconds w) until = Time.timeD + w.seconds;
                return;
            }
            done = true;
        }
    }

    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public sealed class RequireComponent : Attribute
    {
        /// <summary>
        /// Only one required type is taken. Unity's RequireComponent also has constructors for two
        /// and three types.
        /// </summary>
        public Type m_Type0;
        public RequireComponent(Type t0) { m_Type0 = t0; }
    }
}

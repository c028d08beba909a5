// Stand-in for the Unity engine: UnityEvents, the UI (graphics rebuilt into a vertex list, mesh effects,
// buttons, input fields, scroll rects) and Analytics.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine.Events;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    public abstract class UnityEventBase
    {
        internal List<Delegate> calls = new List<Delegate>();

        // A copy for Instantiate: listeners on objects inside the copied hierarchy point at their copies.
        internal UnityEventBase Clone(Func<object, object> remap)
        {
            var e = (UnityEventBase)MemberwiseClone();
            // Listeners added with AddListener carry over to the copy here, remapped onto copied
            // targets. In Unity such runtime listeners are not serialized, so an instantiated copy
            // starts without them.
            e.calls = calls.ConvertAll(d => d.Target == null || ReferenceEquals(remap(d.Target), d.Target) ? d : Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method));
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine
{
    // Lets a System.Action be added where a UnityAction is expected.
    public static class UnityEventActionExtensions
    {
        public static void AddListener(this UnityEvent e, Action call) => e.AddListener(new UnityAction(call));
    }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        internal readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void AddVert(Vector3 position, Color32 color) => verts.Add(new UIVertex { position = position, color = color });
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex v, int i) => v = verts[i];
        public void SetUIVertex(UIVertex v, int i) => verts[i] = v;
        public void Clear() { verts.Clear(); indices.Clear(); }

        // The triangle stream: one vertex per index (6 for a quad).
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    // Rebuilds at once when enabled and whenever color or text changes: a quad from the
    // RectTransform's rect, then every enabled BaseMeshEffect on the object; the result is kept in vertices.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        [NonSerialized] public List<UIVertex> vertices = new List<UIVertex>();

        public virtual Color color { get => m_Color; set { if (!m_Color.Equals(value)) { m_Color = value; SetVerticesDirty(); } } }
        public virtual Material material
        {
            get => m_Material ?? (s_DefaultMaterial ??= new Material { name = "Default UI Material" });
            set => m_Material = value;
        }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetVerticesDirty() { if (IsActive()) UpdateGeometry(); }
        protected override void OnEnable() => SetVerticesDirty();

        protected virtual void UpdateGeometry()
        {
            var vh = new VertexHelper();
            OnPopulateMesh(vh);
            foreach (BaseMeshEffect e in GetComponents<BaseMeshEffect>()) if (e.enabled) e.ModifyMesh(vh);
            vertices.Clear();
            vertices.AddRange(vh.verts);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            RectTransform rt = rectTransform;
            Rect r = rt is null ? default : rt.rect;
            Color32 c = color;
            vh.Clear();
            vh.AddVert(new Vector3(r.xMin, r.yMin), c);
            vh.AddVert(new Vector3(r.xMin, r.yMax), c);
            vh.AddVert(new Vector3(r.xMax, r.yMax), c);
            vh.AddVert(new Vector3(r.xMax, r.yMin), c);
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public class Text : Graphic
    {
        [SerializeField] string m_Text = "";

        /// <summary>
        /// Changing the text rebuilds the same single rect quad that any Graphic builds. Unity's
        /// Text builds a quad for each glyph.
        /// </summary>
        public virtual string text { get => m_Text; set { value = value ?? ""; if (m_Text != value) { m_Text = value; SetVerticesDirty(); } } }
    }

    public class Image : Graphic { }

    public abstract class BaseMeshEffect : UIBehaviour
    {
        public Graphic graphic => GetComponent<Graphic>();
        protected override void OnEnable() { Graphic g = graphic; if (g != null) g.SetVerticesDirty(); }
        protected override void OnDisable() { Graphic g = graphic; if (g != null) g.SetVerticesDirty(); }
        public abstract void ModifyMesh(VertexHelper vh);
    }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255),
            highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255)
        };
    }

    public class Selectable : UIBehaviour
    {
        public bool interactable = true;
        public ColorBlock colors = ColorBlock.defaultColorBlock;
    }

    public class Button : Selectable
    {
        public class ButtonClickedEvent : UnityEvent { }

        [SerializeField] ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        public ButtonClickedEvent onClick => m_OnClick;
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged => m_OnValueChanged;
        public bool isFocused { get; private set; }
        public string text
        {
            get => m_Text;
            set { value = value ?? ""; if (m_Text == value) return; m_Text = value; m_OnValueChanged.Invoke(value); }
        }

        public void ActivateInputField() => isFocused = true;
        public void DeactivateInputField() => isFocused = false;
    }

    public class ScrollRect : UIBehaviour
    {
        /// <summary>
        /// A plain stored value here. In Unity, setting it scrolls the content and reading it
        /// reflects the content's position.
        /// </summary>
        public float verticalNormalizedPosition;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok }

    public static class Analytics
    {
        // Prints one line: "Analytics: <name> k=v ...".
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var sb = new StringBuilder("Analytics: " + customEventName);
            if (eventData != null)
                foreach (var kv in eventData) sb.Append(' ').Append(kv.Key).Append('=').Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            Console.WriteLine(sb);
            // Always Ok here. Unity can return other AnalyticsResult values, for example when
            // analytics is disabled.
            return AnalyticsResult.Ok;
        }
    }
}

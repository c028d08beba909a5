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

        public void RemoveAllListeners() => calls.Clear();

        // A copy for Instantiate: listeners on objects inside the copied hierarchy point at their copies.
        internal UnityEventBase Clone(Func<object, object> remap)
        {
            var e = (UnityEventBase)MemberwiseClone();
            e.calls = calls.ConvertAll(d => d.Target == null || ReferenceEquals(remap(d.Target), d.Target) ? d : Delegate.CreateDelegate(d.GetType(), remap(d.Target), d.Method));
            return e;
        }
    }

    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => calls.Add(call);
        public void RemoveListener(UnityAction call) => calls.Remove(call);
        public void Invoke() { foreach (Delegate d in calls.ToArray()) ((UnityAction)d)(); }
    }

    public class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => calls.Add(call);
        public void RemoveListener(UnityAction<T0> call) => calls.Remove(call);
        public void Invoke(T0 arg0) { foreach (Delegate d in calls.ToArray()) ((UnityAction<T0>)d)(arg0); }
    }
}

namespace UnityEngine
{
    // Lets a System.Action be added where a UnityAction is expected.
    public static class UnityEventActionExtensions
    {
        public static void AddListener(this UnityEvent e, Action call) => e.AddListener(new UnityAction(call));
        public static void AddListener<T0>(this UnityEvent<T0> e, Action<T0> call) => e.AddListener(new UnityAction<T0>(call));
    }

    [Serializable]
    public struct UIVertex
    {
        public Vector3 position;
        public Color32 color;
        public Vector2 uv0;

        public static UIVertex simpleVert => new UIVertex { color = new Color32(255, 255, 255, 255) };
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper : IDisposable
    {
        internal readonly List<UIVertex> verts = new List<UIVertex>();
        readonly List<int> indices = new List<int>();

        public int currentVertCount => verts.Count;

        public void AddVert(UIVertex v) => verts.Add(v);
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0) => verts.Add(new UIVertex { position = position, color = color, uv0 = uv0 });
        public void AddTriangle(int a, int b, int c) { indices.Add(a); indices.Add(b); indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex v, int i) => v = verts[i];
        public void SetUIVertex(UIVertex v, int i) => verts[i] = v;
        public void Clear() { verts.Clear(); indices.Clear(); }
        public void Dispose() { }

        // The triangle stream: one vertex per index (6 for a quad).
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (int i in indices) stream.Add(verts[i]);
        }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void Awake() { }
        protected virtual void OnEnable() { }
        protected virtual void Start() { }
        protected virtual void OnDisable() { }
        protected virtual void OnDestroy() { }
        public virtual bool IsActive() => isActiveAndEnabled;
    }

    // Rebuilds at once when enabled and whenever color, text or the rect changes: a quad from the
    // RectTransform's rect, then every enabled BaseMeshEffect on the object; the result is kept in vertices.
    [RequireComponent(typeof(RectTransform))]
    public abstract class Graphic : UIBehaviour
    {
        static Material s_DefaultMaterial;
        [SerializeField] Color m_Color = Color.white;
        [SerializeField] Material m_Material;
        public bool raycastTarget = true;
        [NonSerialized] public List<UIVertex> vertices = new List<UIVertex>();

        public virtual Color color { get => m_Color; set { if (!m_Color.Equals(value)) { m_Color = value; SetVerticesDirty(); } } }
        public virtual Material material
        {
            get => m_Material ?? (s_DefaultMaterial ??= new Material { name = "Default UI Material" });
            set => m_Material = value;
        }
        public RectTransform rectTransform => transform as RectTransform;

        public virtual void SetVerticesDirty() { if (IsActive()) UpdateGeometry(); }
        public virtual void SetAllDirty() => SetVerticesDirty();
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
            vh.AddVert(new Vector3(r.xMin, r.yMin), c, new Vector2(0f, 0f));
            vh.AddVert(new Vector3(r.xMin, r.yMax), c, new Vector2(0f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMax), c, new Vector2(1f, 1f));
            vh.AddVert(new Vector3(r.xMax, r.yMin), c, new Vector2(1f, 0f));
            vh.AddTriangle(0, 1, 2);
            vh.AddTriangle(2, 3, 0);
        }
    }

    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable = true;
    }

    public class Text : MaskableGraphic
    {
        [SerializeField] string m_Text = "";
        public int fontSize = 14;
        public TextAnchor alignment;

        public virtual string text { get => m_Text; set { value = value ?? ""; if (m_Text != value) { m_Text = value; SetVerticesDirty(); } } }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }

        [SerializeField] float m_FillAmount = 1f;
        public Sprite sprite;
        public Type type;

        public float fillAmount { get => m_FillAmount; set { m_FillAmount = Mathf.Clamp01(value); SetVerticesDirty(); } }
    }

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
        public Color normalColor, highlightedColor, pressedColor, disabledColor;
        public float colorMultiplier, fadeDuration;

        public static ColorBlock defaultColorBlock => new ColorBlock
        {
            normalColor = new Color32(255, 255, 255, 255),
            highlightedColor = new Color32(245, 245, 245, 255),
            pressedColor = new Color32(200, 200, 200, 255),
            disabledColor = new Color32(200, 200, 200, 128),
            colorMultiplier = 1f,
            fadeDuration = 0.1f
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
        public ButtonClickedEvent onClick { get => m_OnClick; set => m_OnClick = value; }
    }

    public class InputField : Selectable
    {
        public class OnChangeEvent : UnityEvent<string> { }

        [SerializeField] string m_Text = "";
        [SerializeField] OnChangeEvent m_OnValueChanged = new OnChangeEvent();

        public OnChangeEvent onValueChanged { get => m_OnValueChanged; set => m_OnValueChanged = value; }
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
        public float horizontalNormalizedPosition, verticalNormalizedPosition;
    }
}

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult { Ok, NotInitialized, AnalyticsDisabled, InvalidData }

    public static class Analytics
    {
        public static AnalyticsResult CustomEvent(string customEventName) => CustomEvent(customEventName, null);

        // Prints one line: "Analytics: <name> k=v ...".
        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            var sb = new StringBuilder("Analytics: " + customEventName);
            if (eventData != null)
                foreach (var kv in eventData) sb.Append(' ').Append(kv.Key).Append('=').Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            Console.WriteLine(sb);
            return AnalyticsResult.Ok;
        }
    }
}

// Stand-in for the Unity engine's UI system (not the real engine): graphics build their meshes as
// the engine does (one quad per text character, simple and sliced images, mesh effects on rebuild),
// but nothing is drawn. EventSystem.Click/PointerDown/PointerUp/Drag are stand-in-only entries that
// send pointer events to an object as the event system would.
using System;
using System.Collections.Generic;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>
    /// Graphics mark themselves dirty in a shared set; Graphic.RebuildDirty then rebuilds each
    /// active one, filling a VertexHelper through OnPopulateMesh and the enabled mesh effects and
    /// copying the triangles into meshVertices. Pointer events climb from the object to the first
    /// ancestor with an active handler.
    /// </summary>
    public struct UIVertex
    {
        public Vector3 position;
        public Vector3 normal;
        public Color32 color;
        public Vector2 uv0;
        public Vector2 uv1;
        public static UIVertex simpleVert = new UIVertex { color = new Color32(255, 255, 255, 255), normal = Vector3.back };
    }

    public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
    public enum HorizontalWrapMode { Wrap, Overflow }
    public struct UILineInfo { public int startCharIdx; }
    /// <summary>The text's rows as its last layout made them.</summary>
    public class TextGenerator { public IList<UILineInfo> lines = new List<UILineInfo>(); }
    public enum VerticalWrapMode { Truncate, Overflow }

    public class Font : Object
    {
        public bool dynamic = true;
        public int fontSize = 16;
        public int lineHeight = 16;
    }

    public class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        public Vector2 pivot { get; private set; }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot is stored as given; in Unity, Create takes a normalized pivot and
            // Sprite.pivot returns it in pixels.
            return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture == null ? "" : texture.name };
        }
    }
}

namespace UnityEngine.EventSystems
{
    public class UIBehaviour : MonoBehaviour
    {
        public virtual bool IsActive() { return isActiveAndEnabled; }
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }
    }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public Vector2 position;
        public Vector2 delta;
        public Vector2 pressPosition;
        public GameObject pointerPress;
        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public interface IEventSystemHandler { }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData e); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData e); }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData e); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData e); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData e); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData e); }
    public interface ISelectHandler : IEventSystemHandler { void OnSelect(BaseEventData e); }

    public class EventSystem : UIBehaviour
    {
        /// <summary>Sends the event to the first object from g upwards that has an active handler, as the engine does.</summary>
        static bool Send<T>(GameObject g, Action<T> fn) where T : class, IEventSystemHandler
        {
            if (g == null || !g.activeInHierarchy) return false;
            for (var t = g.transform; t != null; t = t.parent)
            {
                bool any = false;
                foreach (var h in t.GetComponents<T>())
                    if (!(h is Behaviour b) || b.isActiveAndEnabled) { fn(h); any = true; }
                if (any) return true;
            }
            return false;
        }

        /// <summary>
        /// position and pressPosition stay zero; only pointerPress and delta are set.
        /// </summary>
        static PointerEventData Data(GameObject g, Vector2 delta) { return new PointerEventData(null) { pointerPress = g, delta = delta }; }

        /// <summary>Stand-in only: press on the object.</summary>
        public static void PointerDown(GameObject g)
        {
            var d = Data(g, Vector2.zero);
            Send<IPointerDownHandler>(g, h => h.OnPointerDown(d));
            Send<ISelectHandler>(g, h => h.OnSelect(d));
        }
        /// <summary>Stand-in only: release over the object.</summary>
        public static void PointerUp(GameObject g) { var d = Data(g, Vector2.zero); Send<IPointerUpHandler>(g, h => h.OnPointerUp(d)); }
        /// <summary>Stand-in only: a whole click (down, up, click).</summary>
        public static void Click(GameObject g)
        {
            PointerDown(g);
            PointerUp(g);
            var d = Data(g, Vector2.zero);
            Send<IPointerClickHandler>(g, h => h.OnPointerClick(d));
        }
        /// <summary>Stand-in only: a drag over the object by delta, in one step.</summary>
        public static void Drag(GameObject g, Vector2 delta)
        {
            var d = Data(g, delta);
            Send<IBeginDragHandler>(g, h => h.OnBeginDrag(d));
            Send<IDragHandler>(g, h => h.OnDrag(d));
            Send<IEndDragHandler>(g, h => h.OnEndDrag(d));
        }
    }
}

namespace UnityEngine.UI
{
    public class VertexHelper
    {
        readonly List<UIVertex> m_Verts = new List<UIVertex>();
        readonly List<int> m_Indices = new List<int>();
        public int currentVertCount { get { return m_Verts.Count; } }
        public int currentIndexCount { get { return m_Indices.Count; } }
        public void Clear() { m_Verts.Clear(); m_Indices.Clear(); }
        public void AddVert(UIVertex v) { m_Verts.Add(v); }
        public void AddVert(Vector3 position, Color32 color, Vector2 uv0)
        {
            var v = UIVertex.simpleVert;
            v.position = position; v.color = color; v.uv0 = uv0;
            m_Verts.Add(v);
        }
        public void AddTriangle(int a, int b, int c) { m_Indices.Add(a); m_Indices.Add(b); m_Indices.Add(c); }
        public void PopulateUIVertex(ref UIVertex v, int i) { v = m_Verts[i]; }
        public void SetUIVertex(UIVertex v, int i) { m_Verts[i] = v; }
        /// <summary>Replaces the mesh with the triangles given, as the engine does.</summary>
        public void AddUIVertexTriangleStream(List<UIVertex> verts)
        {
            Clear();
            m_Verts.AddRange(verts);
            for (int i = 0; i < verts.Count; i++) m_Indices.Add(i);
        }
        /// <summary>The triangles as a vertex list: a quad gives (0,1,2),(2,3,0).</summary>
        public void GetUIVertexStream(List<UIVertex> stream)
        {
            stream.Clear();
            foreach (var i in m_Indices) stream.Add(m_Verts[i]);
        }
        internal void AddQuad(Vector2 min, Vector2 max, Color32 c)
        {
            int s = m_Verts.Count;
            AddVert(new Vector3(min.x, min.y), c, new Vector2(0, 0));
            AddVert(new Vector3(min.x, max.y), c, new Vector2(0, 1));
            AddVert(new Vector3(max.x, max.y), c, new Vector2(1, 1));
            AddVert(new Vector3(max.x, min.y), c, new Vector2(1, 0));
            AddTriangle(s, s + 1, s + 2);
            AddTriangle(s + 2, s + 3, s);
        }
    }

    public interface IMeshModifier { void ModifyMesh(VertexHelper vh); }

    public abstract class BaseMeshEffect : UIBehaviour, IMeshModifier
    {
        public Graphic graphic { get { return GetComponent<Graphic>(); } }
        public abstract void ModifyMesh(VertexHelper vh);
        protected override void OnEnable() { if (graphic != null) graphic.SetVerticesDirty(); }
        protected override void OnDisable() { if (graphic != null) graphic.SetVerticesDirty(); }
    }

    public abstract class Graphic : UIBehaviour
    {
        static readonly HashSet<Graphic> s_Dirty = new HashSet<Graphic>();
        static Material s_DefaultMaterial;
        [SerializeField] protected Color m_Color = Color.white;
        [SerializeField] protected Material m_Material;
        public bool raycastTarget = true;
        bool m_VertsDirty;
        readonly VertexHelper m_VH = new VertexHelper();
        /// <summary>Stand-in only: the triangles built by the last rebuild, after the mesh effects.</summary>
        public readonly List<UIVertex> meshVertices = new List<UIVertex>();

        public virtual Color color { get { return m_Color; } set { m_Color = value; SetVerticesDirty(); } }
        public static Material defaultGraphicMaterial { get { return s_DefaultMaterial ?? (s_DefaultMaterial = new Material(Shader.Find("UI/Default"))); } }
        public virtual Material material { get { return m_Material ?? defaultGraphicMaterial; } set { m_Material = value; } }
        public RectTransform rectTransform { get { return transform as RectTransform; } }

        public virtual void SetVerticesDirty() { m_VertsDirty = true; lock (s_Dirty) s_Dirty.Add(this); }
        /// <summary>
        /// Only vertices are marked; Unity's SetAllDirty also marks layout and material.
        /// </summary>
        public virtual void SetAllDirty() { SetVerticesDirty(); }
        protected override void OnEnable() { SetAllDirty(); }

        public virtual void Rebuild(CanvasUpdate update)
        {
            if (!m_VertsDirty) return;
            m_VertsDirty = false;
            UpdateGeometry();
        }

        /// <summary>Builds the mesh, then lets each mesh effect on the object change it.</summary>
        protected virtual void UpdateGeometry()
        {
            m_VH.Clear();
            if (rectTransform != null) OnPopulateMesh(m_VH);
            foreach (var m in GetComponents<IMeshModifier>())
                if (!(m is Behaviour b) || b.enabled) m.ModifyMesh(m_VH);
            m_VH.GetUIVertexStream(meshVertices);
        }

        protected virtual void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            vh.AddQuad(new Vector2(r.xMin, r.yMin), new Vector2(r.xMax, r.yMax), color);
        }

        internal static void RebuildDirty()
        {
            Graphic[] dirty;
            lock (s_Dirty) { dirty = new Graphic[s_Dirty.Count]; s_Dirty.CopyTo(dirty); s_Dirty.Clear(); }
            foreach (var g in dirty) if (g && g.IsActive()) g.Rebuild(CanvasUpdate.PreRender);
        }
    }

    public enum CanvasUpdate { Prelayout, Layout, PostLayout, PreRender, LatePreRender }

    public abstract class MaskableGraphic : Graphic { }

    public class Text : MaskableGraphic
    {
        [SerializeField] protected string m_Text = string.Empty;
        public Font font = new Font { name = "Arial" };
        public int fontSize = 14;
        public float lineSpacing = 1f;
        /// <summary>
        /// Rich text tags are not parsed here; they are laid out as ordinary characters.
        /// </summary>
        public bool supportRichText = true;
        public TextAnchor alignment = TextAnchor.UpperLeft;
        public HorizontalWrapMode horizontalOverflow = HorizontalWrapMode.Wrap;
        public VerticalWrapMode verticalOverflow = VerticalWrapMode.Truncate;

        public virtual string text { get { return m_Text; } set { m_Text = value ?? string.Empty; SetVerticesDirty(); } }

        /// <summary>
        /// Widths are fixed fractions of fontSize rather than the font's glyph metrics, so layouts
        /// only approximate Unity's.
        /// </summary>
        float Advance(char c) { return c == '\n' ? 0 : c == ' ' ? fontSize * 0.3f : c >= 0x2E80 ? fontSize : fontSize * 0.55f; }
        float LineHeight { get { return fontSize * lineSpacing; } }

        /// <summary>Breaks the text into lines of character indices: at '\n', and at the width when wrapping.</summary>
        List<List<int>> Lines(float width, bool wrap)
        {
            var lines = new List<List<int>> { new List<int>() };
            float x = 0;
            var s = m_Text ?? string.Empty;
            for (int i = 0; i < s.Length; i++)
            {
                var a = Advance(s[i]);
                if (wrap && x + a > width && lines[lines.Count - 1].Count > 0 && s[i] != '\n') { lines.Add(new List<int>()); x = 0; }
                lines[lines.Count - 1].Add(i);
                x += a;
                if (s[i] == '\n') { lines.Add(new List<int>()); x = 0; }
            }
            return lines;
        }
        public TextGenerator cachedTextGenerator
        {
            get
            {
                var g = new TextGenerator();
                foreach (var l in Lines(rectTransform.rect.width, horizontalOverflow == HorizontalWrapMode.Wrap))
                    if (l.Count > 0) g.lines.Add(new UILineInfo { startCharIdx = l[0] });
                return g;
            }
        }
        float Width(List<int> line) { float w = 0; foreach (var i in line) w += Advance(m_Text[i]); return w; }

        public virtual float preferredWidth { get { float w = 0; foreach (var l in Lines(0, false)) w = Math.Max(w, Width(l)); return w; } }
        public virtual float preferredHeight
        {
            get { var r = rectTransform; return Lines(r == null ? 0 : r.rect.width, horizontalOverflow == HorizontalWrapMode.Wrap).Count * LineHeight; }
        }

        /// <summary>One quad per character; spaces and line ends get a quad of no width.</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            var r = rectTransform.rect;
            // Lines past the rect's height are still meshed; Truncate is not applied.
            var lines = Lines(r.width, horizontalOverflow == HorizontalWrapMode.Wrap);
            int h = (int)alignment % 3, v = (int)alignment / 3;
            float total = lines.Count * LineHeight;
            float top = v == 0 ? r.yMax : v == 1 ? r.center.y + total / 2 : r.yMin + total;
            Color32 c = color;
            foreach (var line in lines)
            {
                float w = Width(line);
                float x = h == 0 ? r.xMin : h == 1 ? r.center.x - w / 2 : r.xMax - w;
                foreach (var i in line)
                {
                    var ch = m_Text[i];
                    float a = ch == ' ' || ch == '\n' ? 0 : Advance(ch);
                    int s = vh.currentVertCount;
                    vh.AddVert(new Vector3(x, top), c, new Vector2(0, 1));
                    vh.AddVert(new Vector3(x + a, top), c, new Vector2(1, 1));
                    vh.AddVert(new Vector3(x + a, top - fontSize), c, new Vector2(1, 0));
                    vh.AddVert(new Vector3(x, top - fontSize), c, new Vector2(0, 0));
                    vh.AddTriangle(s, s + 1, s + 2);
                    vh.AddTriangle(s + 2, s + 3, s);
                    x += Advance(ch);
                }
                top -= LineHeight;
            }
        }
    }

    public class Image : MaskableGraphic
    {
        public enum Type { Simple, Sliced, Tiled, Filled }
        public Type type = Type.Simple;
        public bool fillCenter = true;
        /// <summary>Stand-in: the border of a sliced image, left, bottom, right, top.</summary>
        public Rect border;
        [SerializeField] Sprite m_Sprite;
        public Sprite sprite { get { return m_Sprite; } set { m_Sprite = value; SetVerticesDirty(); } }

        public void SetNativeSize()
        {
            if (m_Sprite != null) rectTransform.sizeDelta = new Vector2(m_Sprite.rect.width, m_Sprite.rect.height);
        }

        /// <summary>Sliced: nine quads, columns left to right, each bottom to top, as the engine orders them.</summary>
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            // Tiled and Filled are drawn as one plain quad, like Simple, and Sliced always gives
            // nine quads even with no border, where Unity falls back to a simple quad.
            if (type != Type.Sliced) { base.OnPopulateMesh(vh); return; }
            var r = rectTransform.rect;
            float[] xs = { r.xMin, r.xMin + border.x, r.xMax - border.width, r.xMax };
            float[] ys = { r.yMin, r.yMin + border.y, r.yMax - border.height, r.yMax };
            for (int x = 0; x < 3; x++)
                for (int y = 0; y < 3; y++)
                    if (fillCenter || x != 1 || y != 1) vh.AddQuad(new Vector2(xs[x], ys[y]), new Vector2(xs[x + 1], ys[y + 1]), color);
        }
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, ISelectHandler
    {
        public bool interactable = true;
        public virtual void OnPointerDown(PointerEventData e) { }
        public virtual void OnSelect(BaseEventData e) { }
    }

    public class Toggle : Selectable, IPointerClickHandler
    {
        /// <summary>
        /// A plain field: changing it, even by a click, raises no onValueChanged as Unity's isOn
        /// does.
        /// </summary>
        public bool isOn;
        public virtual void OnPointerClick(PointerEventData e) { if (IsActive() && interactable) isOn = !isOn; }
    }

    public class Slider : Selectable
    {
        public float minValue;
        public float maxValue = 1f;
        [SerializeField] float m_Value;
        /// <summary>
        /// Only clamped; wholeNumbers rounding and onValueChanged are not modeled.
        /// </summary>
        public virtual float value { get { return m_Value; } set { m_Value = Mathf.Clamp(value, minValue, maxValue); } }
    }

    public class Canvas : Behaviour
    {
        public int sortingOrder;
        public bool overrideSorting;
    }

    public class GraphicRaycaster : UIBehaviour { }

    /// <summary>Sizes the canvas to the screen, scaled to match the reference resolution's width or height.</summary>
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution = new Vector2(800, 600);
        [Range(0, 1)] public float matchWidthOrHeight;

        protected override void OnEnable() { Handle(); }
        protected virtual void Update() { Handle(); }

        /// <summary>
        /// Always scales with the screen size in matchWidthOrHeight mode; Unity's CanvasScaler
        /// defaults to constant pixel size and sets the canvas scale factor rather than this
        /// transform.
        /// </summary>
        protected virtual void Handle()
        {
            var rt = transform as RectTransform;
            if (rt == null) return;
            float lw = Mathf.Log(Screen.width / referenceResolution.x) / Mathf.Log(2), lh = Mathf.Log(Screen.height / referenceResolution.y) / Mathf.Log(2);
            float scale = Mathf.Pow(2, Mathf.LerpUnclamped(lw, lh, matchWidthOrHeight));
            rt.sizeDelta = new Vector2(Screen.width / scale, Screen.height / scale);
            rt.localScale = new Vector3(scale, scale, scale);
        }
    }
}

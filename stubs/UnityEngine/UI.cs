// Stand-in for the Unity engine's UI: RectTransform, Canvas and CanvasGroup, UnityEvents, the event system
// (EventSystem.Tap and EventSystem.Drag send a finger's pointer events to a named object, as Unity's input
// module does), the uGUI components and TextMeshPro's text. Nothing is drawn: each component holds the values
// the game sets, rects are computed from anchors and sizes, scroll positions from the content and the view.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
    /// <summary>The anchored position is the pivot's offset from the anchors' reference point in the parent's rect,
    /// kept in the transform's local position. A root's rect is the 1080×1920 screen when it has a Canvas.</summary>
    public class RectTransform : Transform
    {
        Vector2 min = new Vector2(0.5f, 0.5f), max = new Vector2(0.5f, 0.5f), pivotPoint = new Vector2(0.5f, 0.5f), size = new Vector2(100f, 100f);

        public Vector2 anchorMin { get => min; set => KeepPosition(() => min = value); }
        public Vector2 anchorMax { get => max; set => KeepPosition(() => max = value); }
        public Vector2 pivot { get => pivotPoint; set => KeepPosition(() => pivotPoint = value); }
        public Vector2 sizeDelta { get => size; set => size = value; }
        void KeepPosition(Action change) { var p = anchoredPosition; change(); anchoredPosition = p; }

        Vector2 AnchorReference
        {
            get
            {
                if (!(parentTransform is RectTransform parent)) return Vector2.zero;
                var r = parent.rect;
                return r.min + Vector2.Scale(r.size, min + Vector2.Scale(max - min, pivotPoint));
            }
        }
        public Vector2 anchoredPosition
        {
            get => (Vector2)localPosition - AnchorReference;
            set { var a = AnchorReference + value; localPosition = new Vector3(a.x, a.y, localPosition.z); }
        }
        public Vector3 anchoredPosition3D
        {
            get { var a = anchoredPosition; return new Vector3(a.x, a.y, localPosition.z); }
            set { anchoredPosition = value; localPosition = new Vector3(localPosition.x, localPosition.y, value.z); }
        }
        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(size, pivotPoint);
            set { var d = value - offsetMin; size -= d; anchoredPosition += Vector2.Scale(d, Vector2.one - pivotPoint); }
        }
        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(size, Vector2.one - pivotPoint);
            set { var d = value - offsetMax; size += d; anchoredPosition += Vector2.Scale(d, pivotPoint); }
        }
        public Rect rect
        {
            get
            {
                var screen = new Vector2(Screen.width, Screen.height);
                var parent = parentTransform as RectTransform;
                var s = parent == null && GetComponent<Canvas>() != null ? screen
                    : Vector2.Scale(parent == null ? screen : parent.rect.size, max - min) + size;
                return new Rect(-pivotPoint.x * s.x, -pivotPoint.y * s.y, s.x, s.y);
            }
        }
    }

    public static class RectTransformUtility
    {
        public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint) => cam == null ? (Vector2)worldPoint : (Vector2)cam.WorldToScreenPoint(worldPoint);
    }

    [Serializable]
    public class RectOffset { public int left, right, top, bottom; }

    [RequireComponent(typeof(RectTransform))]
    public class Canvas : Behaviour { }

    public class CanvasGroup : Behaviour
    {
        public float alpha { get; set; } = 1f;
        public bool interactable { get; set; } = true;
        public bool blocksRaycasts { get; set; } = true;
    }
}

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);
    public delegate void UnityAction<T0, T1>(T0 arg0, T1 arg1);

    /// <summary>The listeners are a serialized field, so Instantiate copies them and points them at the copy's objects.</summary>
    [Serializable]
    public abstract class UnityEventBase<TAction> where TAction : Delegate
    {
        [SerializeField] List<TAction> calls = new List<TAction>();
        public void AddListener(TAction call) => calls.Add(call);
        public void RemoveListener(TAction call) => calls.RemoveAll(c => c.Equals(call));
        public void RemoveAllListeners() => calls.Clear();
        protected TAction[] Calls => calls.ToArray();
    }
    [Serializable]
    public class UnityEvent : UnityEventBase<UnityAction> { public void Invoke() { foreach (var c in Calls) c(); } }
    [Serializable]
    public class UnityEvent<T0> : UnityEventBase<UnityAction<T0>> { public void Invoke(T0 arg0) { foreach (var c in Calls) c(arg0); } }
    [Serializable]
    public class UnityEvent<T0, T1> : UnityEventBase<UnityAction<T0, T1>> { public void Invoke(T0 arg0, T1 arg1) { foreach (var c in Calls) c(arg0, arg1); } }
}

namespace UnityEngine.EventSystems
{
    public abstract class UIBehaviour : MonoBehaviour { }

    public class PointerEventData
    {
        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
    }

    public interface IPointerDownHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerClickHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerEnterHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler { void OnEndDrag(PointerEventData eventData); }

    public class StandaloneInputModule : UIBehaviour { }

    public class EventSystem : UIBehaviour
    {
        static readonly List<EventSystem> systems = new List<EventSystem>();
        /// <summary>The first enabled event system; without one no pointer event is sent, as in Unity.</summary>
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;
        public int pixelDragThreshold { get; set; } = 10;
        protected virtual void OnEnable() => systems.Add(this);
        protected virtual void OnDisable() => systems.Remove(this);

        /// <summary>A finger taps the active object of that name: enter, down, up, click and exit, each sent as Unity's
        /// input module does; of several with that name, the n-th; Input sees the touch too. False when there is no event
        /// system or no such object whose Graphic takes raycasts.</summary>
        public static bool Tap(string objectName, int n = 1) => Press(objectName, Vector2.zero, n);

        /// <summary>A finger presses the object, moves by delta screen pixels and lifts: past the drag threshold the
        /// nearest drag handler gets begin drag, drag and end drag, and the press ends without a click.</summary>
        public static bool Drag(string objectName, Vector2 delta) => Press(objectName, delta, 1);

        static bool Press(string objectName, Vector2 delta, int n)
        {
            var go = current == null ? null : Engine.SceneObjects().Where(g => g.name == objectName && Reaches(g)).Skip(n - 1).FirstOrDefault();
            if (go == null) return false;
            Input.TouchDown();
            var data = new PointerEventData { position = go.transform.position };
            var path = new List<GameObject>();
            for (var t = go.transform; t != null; t = t.parent) path.Add(t.gameObject);
            foreach (var g in path) Execute<IPointerEnterHandler>(g, h => h.OnPointerEnter(data));
            var press = ExecuteHierarchy<IPointerDownHandler>(go, h => h.OnPointerDown(data)) ?? Handler<IPointerClickHandler>(go);
            var drag = Handler<IDragHandler>(go);
            bool dragging = drag != null && delta.magnitude >= current.pixelDragThreshold, click = true;
            if (dragging)
            {
                Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(data));
                if (press != drag) { Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data)); press = null; click = false; }
                data.delta = delta;
                data.position += delta;
                Execute<IDragHandler>(drag, h => h.OnDrag(data));
            }
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(data));
            if (click && press != null && press == Handler<IPointerClickHandler>(go)) Execute<IPointerClickHandler>(press, h => h.OnPointerClick(data));
            if (dragging) Execute<IEndDragHandler>(drag, h => h.OnEndDrag(data));
            foreach (var g in path) Execute<IPointerExitHandler>(g, h => h.OnPointerExit(data));
            Input.TouchUp();
            return true;
        }

        /// <summary>A tap at the object's position reaches it, as Unity's graphic raycaster gives a tap to the topmost
        /// graphic there: the object takes raycasts and no graphic that takes them, drawn after it (later in its canvas's
        /// hierarchy or in a canvas drawn later) and not its own child, covers that position. The scene lays nothing out
        /// (each rect keeps its default size at its parent's centre), so only a graphic stretched between its anchors, as
        /// a full-screen background is, is known to cover a place.</summary>
        public static bool Reaches(GameObject go)
        {
            if (!TakesRaycasts(go)) return false;
            // The active objects in the order they are drawn: the roots in turn, each depth first.
            var drawn = Engine.SceneObjects().Where(g => g.transform.parent == null).SelectMany(g => g.GetComponentsInChildren<Transform>()).ToList();
            return !drawn.Skip(drawn.IndexOf(go.transform) + 1).Any(t => !t.IsChildOf(go.transform) && TakesRaycasts(t.gameObject)
                && t is RectTransform r && r.anchorMin != r.anchorMax && Covers(r, go.transform.position));
        }

        static bool Covers(RectTransform r, Vector2 p)
        {
            Vector2 min = r.TransformPoint(r.rect.min), max = r.TransformPoint(r.rect.max);
            return p.x >= min.x && p.x <= max.x && p.y >= min.y && p.y <= max.y;
        }

        /// <summary>A raycast hits an enabled Graphic with raycastTarget under no CanvasGroup that blocks raycasts.</summary>
        static bool TakesRaycasts(GameObject go)
        {
            var graphic = go.GetComponent<Graphic>();
            if (graphic == null || !graphic.isActiveAndEnabled || !graphic.raycastTarget) return false;
            for (var t = go.transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.blocksRaycasts)) return false;
            return true;
        }

        static T[] Handlers<T>(GameObject go) => go.GetComponents<T>().Where(h => !(h is Behaviour b) || b.isActiveAndEnabled).ToArray();

        static void Execute<T>(GameObject go, Action<T> send)
        {
            if (go == null) return;
            foreach (var h in Handlers<T>(go))
                try { send(h); }
                catch (Exception e) { Debug.LogException(e); }
        }

        /// <summary>The object itself or its nearest parent with an enabled handler of T.</summary>
        static GameObject Handler<T>(GameObject go)
        {
            for (var t = go.transform; t != null; t = t.parent)
                if (Handlers<T>(t.gameObject).Length > 0) return t.gameObject;
            return null;
        }

        static GameObject ExecuteHierarchy<T>(GameObject go, Action<T> send)
        {
            var target = Handler<T>(go);
            Execute(target, send);
            return target;
        }
    }
}

namespace UnityEngine.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class Graphic : UIBehaviour
    {
        public Color color { get; set; } = Color.white;
        public bool raycastTarget { get; set; } = true;
        // Nothing is drawn, so there is no mesh or material to rebuild.
        public virtual void SetMaterialDirty() { }
        public virtual void SetVerticesDirty() { }
        protected virtual void OnPopulateMesh(VertexHelper vh) { }
    }
    public class MaskableGraphic : Graphic { }
    public class Image : MaskableGraphic
    {
        float fill = 1f;
        public Sprite sprite { get; set; }
        public float fillAmount { get => fill; set => fill = Mathf.Clamp01(value); }
    }
    public class RawImage : MaskableGraphic { public Texture texture { get; set; } }
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public Font font { get; set; }
    }
    /// <summary>Holds no vertices: nothing builds a mesh here.</summary>
    public class VertexHelper { public void Clear() { } }

    [Serializable]
    public struct ColorBlock
    {
        public Color normalColor, highlightedColor, pressedColor;
        public float fadeDuration;
    }

    public class Selectable : UIBehaviour, IPointerDownHandler, IPointerUpHandler
    {
        Graphic targetGraphic;
        public bool interactable { get; set; } = true;
        public ColorBlock colors { get; set; } = new ColorBlock
        {
            normalColor = Color.white, highlightedColor = new Color(0.96f, 0.96f, 0.96f), pressedColor = new Color(0.78f, 0.78f, 0.78f), fadeDuration = 0.1f,
        };
        /// <summary>The target graphic as an Image; by default the Graphic on this object, as Unity assigns it.</summary>
        public Image image
        {
            get { if (targetGraphic == null) targetGraphic = GetComponent<Graphic>(); return targetGraphic as Image; }
            set => targetGraphic = value;
        }
        // A press only tints the target graphic in Unity; handling it stops the press here, as there.
        public virtual void OnPointerDown(PointerEventData eventData) { }
        public virtual void OnPointerUp(PointerEventData eventData) { }

        /// <summary>Interactable, and no CanvasGroup above forbids interaction.</summary>
        protected bool IsInteractable()
        {
            for (var t = transform; t != null; t = t.parent)
                if (t.GetComponents<CanvasGroup>().Any(g => g.enabled && !g.interactable)) return false;
            return interactable;
        }
    }

    public class Button : Selectable, IPointerClickHandler
    {
        [Serializable] public class ButtonClickedEvent : UnityEvent { }
        public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
        public virtual void OnPointerClick(PointerEventData eventData) { if (isActiveAndEnabled && IsInteractable()) onClick.Invoke(); }
    }

    /// <summary>Dragging moves the content by the finger's movement; the normalized position is where the view sits
    /// over the content (0 to 1 on each axis), computed from their rects as Unity does. The view is the ScrollRect's own rect.</summary>
    [RequireComponent(typeof(RectTransform))]
    public class ScrollRect : UIBehaviour, IBeginDragHandler, IDragHandler, IEndDragHandler
    {
        public RectTransform content { get; set; }
        public bool horizontal { get; set; } = true;
        public bool vertical { get; set; } = true;

        public Vector2 normalizedPosition
        {
            get => new Vector2(GetNormalized(0), GetNormalized(1));
            set { SetNormalized(value.x, 0); SetNormalized(value.y, 1); }
        }

        (float viewMin, float viewSize, float contentMin, float contentSize) Extent(int axis)
        {
            var view = ((RectTransform)transform).rect;
            var r = content.rect;
            float a = transform.InverseTransformPoint(content.TransformPoint(r.min))[axis], b = transform.InverseTransformPoint(content.TransformPoint(r.max))[axis];
            return (view.min[axis], view.size[axis], Mathf.Min(a, b), Mathf.Abs(b - a));
        }
        float GetNormalized(int axis)
        {
            var (viewMin, viewSize, contentMin, contentSize) = Extent(axis);
            if (contentSize <= viewSize) return viewMin > contentMin ? 1f : 0f;
            return (viewMin - contentMin) / (contentSize - viewSize);
        }
        void SetNormalized(float value, int axis)
        {
            var (viewMin, viewSize, contentMin, contentSize) = Extent(axis);
            var p = content.localPosition;
            p[axis] += viewMin - value * (contentSize - viewSize) - contentMin;
            content.localPosition = p;
        }

        public virtual void OnBeginDrag(PointerEventData eventData) { }
        public virtual void OnDrag(PointerEventData eventData)
        {
            var p = content.anchoredPosition;
            if (horizontal) p.x += eventData.delta.x;
            if (vertical) p.y += eventData.delta.y;
            content.anchoredPosition = p;
        }
        public virtual void OnEndDrag(PointerEventData eventData) { }
    }

    [RequireComponent(typeof(RectTransform))]
    public abstract class LayoutGroup : UIBehaviour
    {
        public RectOffset padding { get; set; } = new RectOffset();

        // Unity lays a group out before the canvas is drawn, after LateUpdate; here it is done in LateUpdate.
        protected virtual void LateUpdate()
        {
            CalculateLayoutInputHorizontal();
            SetLayoutHorizontal();
            CalculateLayoutInputVertical();
            SetLayoutVertical();
        }
        // The preferred sizes a group reports feed only size fitters, which nothing here has.
        public virtual void CalculateLayoutInputHorizontal() { }
        public virtual void CalculateLayoutInputVertical() { }
        public abstract void SetLayoutHorizontal();
        public abstract void SetLayoutVertical();
        protected RectTransform[] Children => transform.children.OfType<RectTransform>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    /// <summary>Cells fill rows from the upper left corner; the column count comes from the constraint or, when
    /// flexible, from the width.</summary>
    public class GridLayoutGroup : LayoutGroup
    {
        public enum Constraint { Flexible, FixedColumnCount, FixedRowCount }
        public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
        public Vector2 spacing { get; set; }
        public Constraint constraint { get; set; }
        public int constraintCount { get; set; } = 2;

        public override void SetLayoutHorizontal() => Place(0);
        public override void SetLayoutVertical() => Place(1);

        void Place(int axis)
        {
            var cells = Children;
            if (cells.Length == 0) return;
            float width = ((RectTransform)transform).rect.width - padding.left - padding.right;
            int columns = constraint == Constraint.FixedColumnCount ? constraintCount
                : constraint == Constraint.FixedRowCount ? Mathf.CeilToInt(cells.Length / (float)constraintCount)
                : Mathf.FloorToInt((width + spacing.x + 0.001f) / (cellSize.x + spacing.x));
            columns = Mathf.Max(1, columns);
            for (int i = 0; i < cells.Length; i++)
            {
                var c = cells[i];
                c.anchorMin = c.anchorMax = new Vector2(0f, 1f);
                var s = c.sizeDelta;
                s[axis] = cellSize[axis];
                c.sizeDelta = s;
                var p = c.anchoredPosition;
                p[axis] = axis == 0 ? padding.left + i % columns * (cellSize.x + spacing.x) + c.pivot.x * cellSize.x
                    : -(padding.top + i / columns * (cellSize.y + spacing.y) + (1f - c.pivot.y) * cellSize.y);
                c.anchoredPosition = p;
            }
        }
    }

    [RequireComponent(typeof(Canvas))]
    public class CanvasScaler : UIBehaviour
    {
        public Vector2 referenceResolution { get; set; } = new Vector2(800f, 600f);
    }
}

namespace TMPro
{
    public class TextMeshProUGUI : MaskableGraphic { public string text { get; set; } = ""; }
}

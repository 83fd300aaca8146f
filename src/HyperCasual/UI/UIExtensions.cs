using UnityEngine;

namespace HyperCasual.UI
{
    /// <summary>
    /// Size and pivot helpers for RectTransforms; the size getters also take a component's plain
    /// transform reference when it is a RectTransform.
    /// </summary>
    public static class UIExtensions
    {
        public enum HorizontalEdge
        {
            Left,
            Center,
            Right,
        }

        public enum VerticalEdge
        {
            Top,
            Center,
            Bottom,
        }

        public static Vector2 GetSize(this Transform transform)
        {
            return ((RectTransform)transform).rect.size;
        }

        public static float GetWidth(this Transform transform)
        {
            return transform.GetSize().x;
        }

        public static float GetHeight(this Transform transform)
        {
            return transform.GetSize().y;
        }

        /// <summary>
        /// The edge the pivot sits on; Center when it is not on either edge.
        /// </summary>
        public static HorizontalEdge GetHorizontalPivot(this RectTransform transform)
        {
            float x = transform.pivot.x;
            return x == 0f ? HorizontalEdge.Left : x == 1f ? HorizontalEdge.Right : HorizontalEdge.Center;
        }

        public static VerticalEdge GetVerticalPivot(this RectTransform transform)
        {
            float y = transform.pivot.y;
            return y == 0f ? VerticalEdge.Bottom : y == 1f ? VerticalEdge.Top : VerticalEdge.Center;
        }

        public static void SetDeltaWidth(this RectTransform transform, float width)
        {
            transform.sizeDelta = new Vector2(width, transform.sizeDelta.y);
        }

        public static void SetDeltaHeight(this RectTransform transform, float height)
        {
            transform.sizeDelta = new Vector2(transform.sizeDelta.x, height);
        }
    }
}

/*
 * Drives a fill bar. SetRatio clamps a 0–1 fraction, stores it and sizes the bar to that fraction
 * of its parent RectTransform: it sets the width when the bar's pivot sits on the left or right
 * edge, and the height when the pivot sits on the top or bottom edge. The parent is looked up from
 * the bar on first use and cached until UpdateParent clears it. SetLabel writes optional text.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    [ExecuteInEditMode]
    public class Gauge : MonoBehaviour
    {
        [SerializeField, Range(0.0f, 1.0f)]
        private float ratio = 1.0f;

        [SerializeField]
        private RectTransform bar = null;
        [SerializeField]
        private Text label = null;

        private RectTransform _parent = null;
        /// <summary>
        /// Cached on first use; call UpdateParent after the bar is reparented, or the old parent's
        /// size keeps being used.
        /// </summary>
        private RectTransform parent
        {
            get
            {
                if (_parent == null && bar != null && bar.parent != null)
                {
                    _parent = bar.parent as RectTransform;
                }
                return _parent;
            }
        }

        public void UpdateParent()
        {
            _parent = null;
        }

        public float GetRatio()
        {
            return ratio;
        }

        public void SetRatio(float ratio)
        {
            this.ratio = Mathf.Clamp01(ratio);

            if (bar == null)
            {
                return;
            }

            Vector2 parentSize = parent.GetSize();
            UIExtensions.HorizontalEdge horizontalPivot = bar.GetHorizontalPivot();
            // A pivot centred on both axes matches neither branch, so the bar is not resized. E.g.
            // a left pivot, parent width 200 and ratio 0.25 set a width of 50.
            if (horizontalPivot == UIExtensions.HorizontalEdge.Left || horizontalPivot == UIExtensions.HorizontalEdge.Right)
            {
                bar.SetDeltaWidth(parentSize.x * this.ratio);
            }
            else
            {
                UIExtensions.VerticalEdge verticalPivot = bar.GetVerticalPivot();
                if (verticalPivot == UIExtensions.VerticalEdge.Top || verticalPivot == UIExtensions.VerticalEdge.Bottom)
                {
                    bar.SetDeltaHeight(parentSize.y * this.ratio);
                }
            }
        }

        public void SetLabel(string text)
        {
            if (label == null)
            {
                return;
            }

            label.text = text;
        }
    }
}

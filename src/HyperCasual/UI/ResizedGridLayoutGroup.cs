/*
 * Grid layout that recomputes cellSize before every layout calculation and placement pass. The
 * fixed number of columns or rows then fills the container's inner width or height, and the other
 * side is scaled to keep the current cell aspect ratio. With a flexible constraint, the cell size
 * is left as set.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    public class ResizedGridLayoutGroup : GridLayoutGroup
    {
        RectTransform _transform = null;
        /// <summary>
        /// Hides Component.transform with a cached RectTransform cast so Resize can read the
        /// container size.
        /// </summary>
        private new RectTransform transform
        {
            get
            {
                if (_transform == null)
                {
                    _transform = base.transform as RectTransform;
                }
                return _transform;
            }
        }

        public override void CalculateLayoutInputHorizontal()
        {
            Resize();
            base.CalculateLayoutInputHorizontal();
        }

        public override void CalculateLayoutInputVertical()
        {
            Resize();
            base.CalculateLayoutInputVertical();
        }

        public override void SetLayoutHorizontal()
        {
            Resize();
            base.SetLayoutHorizontal();
        }

        public override void SetLayoutVertical()
        {
            Resize();
            base.SetLayoutVertical();
        }

        public void Resize()
        {
            switch (constraint)
            {
                case Constraint.FixedColumnCount:
                    float width = transform.GetWidth() - (padding.left + padding.right);
                    // Guards against a zero count. E.g. width 500, padding 10+10, 3 columns,
                    // spacing 20: (480 - 40) / 3 ≈ 146.7, so a 100x150 cell becomes about
                    // 146.7x220.
                    if (constraintCount > 0)
                    {
                        width = (width - (constraintCount - 1) * spacing.x) / constraintCount;
                    }
                    float height = 0.0f;
                    // Because the new cell keeps the old ratio, repeated passes give the same
                    // size. Once a side becomes zero the ratio is lost, and the other side stays
                    // zero.
                    if (cellSize.x != 0.0f)
                    {
                        height = (cellSize.y / cellSize.x) * width;
                    }
                    cellSize = new Vector2(width, height);
                    break;
                case Constraint.FixedRowCount:
                    height = transform.GetHeight() - (padding.top + padding.bottom);
                    if (constraintCount > 0)
                    {
                        height = (height - (constraintCount - 1) * spacing.y) / constraintCount;
                    }
                    width = 0.0f;
                    if (cellSize.y != 0.0f)
                    {
                        width = (cellSize.x / cellSize.y) * height;
                    }
                    cellSize = new Vector2(width, height);
                    break;
            }
        }
    }
}

/*
 * Keeps a RectTransform's anchors inside Screen.safeArea. The anchors found on the first apply are
 * kept as the original layout. Every later apply, at Start and on each orientation change when
 * rotation is possible, restores them and then clamps each anchor into the safe area converted to
 * 0–1 screen fractions.
 */
using UnityEngine;

namespace HyperCasual.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaBounds : MonoBehaviour
    {
        private RectTransform _container = null;
        private RectTransform container
        {
            get
            {
                // Unity's overloaded bool check also treats a destroyed component as missing.
                if (!_container)
                {
                    _container = transform as RectTransform;
                }
                return _container;
            }
        }

        /// <summary>
        /// Null until the first apply. Restoring these before clamping stops clamps from building
        /// up across rotations, so an edge narrowed for one orientation can widen again for the
        /// next.
        /// </summary>
        private Vector2? anchorMin;
        private Vector2? anchorMax;

        private void Start()
        {
            ApplySafeArea();

            if (ApplicationStatusDetector.IsOrientationRotatable())
            {
                ApplicationStatusDetector.Instance.OnChangeOrientation.AddListener(OnChangeOrientation);
            }
        }

        private void OnDestroy()
        {
            // Unsubscribes only when the detector reports an existing instance.
            if (ApplicationStatusDetector.IsOrientationRotatable() && ApplicationStatusDetector.IsInstantiated())
            {
                ApplicationStatusDetector.Instance.OnChangeOrientation.RemoveListener(OnChangeOrientation);
            }
        }

        private void OnChangeOrientation(DeviceOrientation orientation)
        {
            ApplySafeArea();
        }

        private void ApplySafeArea()
        {
            if (anchorMin.HasValue && anchorMax.HasValue)
            {
                container.anchorMin = anchorMin.Value;
                container.anchorMax = anchorMax.Value;
            }
            else
            {
                anchorMin = container.anchorMin;
                anchorMax = container.anchorMax;
            }

            // E.g. a 1080x2340 screen with a safe area from y=100 to y=2240 gives y bounds of
            // about 0.043 and 0.957, so anchors (0,0)-(1,1) become (0,0.043)-(1,0.957).
            var area = Screen.safeArea;
            var normalMin = area.position;
            var normalMax = area.position + area.size;
            normalMin.x = normalMin.x / Screen.width;
            normalMin.y = normalMin.y / Screen.height;
            normalMax.x = normalMax.x / Screen.width;
            normalMax.y = normalMax.y / Screen.height;

            container.anchorMin = new Vector2(Mathf.Clamp(container.anchorMin.x, normalMin.x, normalMax.x), Mathf.Clamp(container.anchorMin.y, normalMin.y, normalMax.y));
            container.anchorMax = new Vector2(Mathf.Clamp(container.anchorMax.x, normalMin.x, normalMax.x), Mathf.Clamp(container.anchorMax.y, normalMin.y, normalMax.y));
        }
    }
}

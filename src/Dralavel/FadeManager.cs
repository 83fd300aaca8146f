/*
 * Fades a full-screen image between transparent and a given color. FadeOut goes from clear to
 * opaque and leaves the image up, while FadeIn goes from opaque to clear and then hides it. Each
 * runs an optional callback once the color change completes.
 */
using UnityEngine;
using System;

namespace Dralavel
{
    public class FadeManager : SingletonMonoBehaviour<FadeManager>
    {
        [SerializeField]
        private ImageParts background;

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Manager);

            if (background == null)
            {
                // Without an assigned image, builds a full-screen one from Resources under the
                // DralavelCanvas.
                background = Instantiate((GameObject)Resources.Load("DralavelPrefabs/uGUI/FadeBackground")).GetComponent<ImageParts>();
                // A DralavelCanvas must exist in the scene. Zeroing both offsets makes the rect
                // fill its anchor area, and the scale is reset because reparenting can alter the
                // local scale.
                background.transform.SetParent(FindObjectOfType<DralavelCanvas>().transform);
                background.GetComponent<RectTransform>().offsetMin = Vector2.zero;
                background.GetComponent<RectTransform>().offsetMax = Vector2.zero;
                background.ChangeScale(Vector3.one);
            }
        }

        public void FadeIn(Color color, float duration, Action action = null)
        {
            background.Show();
            // A transparent copy of the same color, so only the alpha value animates.
            Color tmp = color;
            tmp.a = 0;
            background.ChangeColor(color, tmp, duration, () =>
            {
                background.Hide();
                if (action != null) { action(); }
            });
        }

        public void FadeOut(Color color, float duration, Action action = null)
        {
            background.Show();
            // Enabling the raycast target lets the image catch touches while it fades to opaque.
            background.UpdateRaycastTarget(true);

            Color tmp = color;
            tmp.a = 0;
            background.ChangeColor(tmp, color, duration, action);
        }
    }
}

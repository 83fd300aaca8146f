/*
 * Full-screen consent dialog that survives scene loads. It has a fading background, a fading panel
 * with the privacy-policy and accept buttons, and a spinning busy indicator. Awake sets the canvas
 * reference resolution from the screen format and hides the panel and the indicator. Callers fade
 * each piece in or out through the Show and Hide methods. By default, HideBackground ends by
 * destroying the whole object.
 */
using UnityEngine;
using UnityEngine.UI;
namespace HyperCasual.Consent {
    public class ConsentDialog : MonoBehaviour {
        [SerializeField]
        private CanvasScaler scaler;

        /// <summary>
        /// Each screen format gets its own reference size, e.g. 450x800 for portrait, so the layout
        /// scales from a matching aspect ratio.
        /// </summary>
        readonly Vector2 ReferenceResolutionForPortrait = new Vector2(450, 800);
        readonly Vector2 ReferenceResolutionForSquare = new Vector2(900, 900);
        readonly Vector2 ReferenceResolutionForLandscape = new Vector2(1600, 900);

        [Space]
        [SerializeField]
        private CanvasGroup background;
        [Space]
        [SerializeField]
        private CanvasGroup dialog;
        [SerializeField]
        private Button plivacyPolicyButton;
        [SerializeField]
        private Button acceptButton;

        [Space]
        [SerializeField]
        private RectTransform indicator;
        private Coroutine rotateIndicator;
        public Button PlivacyPolicyButton { get { return plivacyPolicyButton; } }
        public Button AcceptButton { get { return acceptButton; } }

        private void Awake() {
            DontDestroyOnLoad(this.gameObject);

            switch (ScreenUtility.GetScreenFormat()) {
                case ScreenUtility.ScreenFormat.Portrait:
                    scaler.referenceResolution = ReferenceResolutionForPortrait;
                    break;
                case ScreenUtility.ScreenFormat.Square:
                    scaler.referenceResolution = ReferenceResolutionForSquare;
                    break;
                case ScreenUtility.ScreenFormat.Landscape:
                    scaler.referenceResolution = ReferenceResolutionForLandscape;
                    break;
            }

            HideDialog();
            HideIndicator();
        }

        public void ShowBackgrond(float duration = 0f) {
            background.gameObject.SetActive(true);
            background.alpha = 0f;
            // r is t over duration, so t 0.25 with duration 0.5 gives alpha 0.5. The completion
            // callback then sets alpha to exactly 1, whatever the last step produced.
            this.DoOnEveryUpdate(duration, t => {
                var r = t / duration;
                background.alpha = Mathf.Lerp(0f, 1f, r);
            }, () => {
                background.alpha = 1f;
            });
        }

        public void HideBackground(float duration = 0f, bool destroys = true) {
            background.alpha = 1f;
            this.DoOnEveryUpdate(duration, t => {
                var r = t / duration;
                background.alpha = Mathf.Lerp(1f, 0f, r);
            }, () => {
                background.alpha = 0f;
                background.gameObject.SetActive(false);
                if (destroys) {
                    // Destroying removes the background, dialog, buttons and indicator together;
                    // pass destroys false to keep them for reuse.
                    Destroy(gameObject);
                }
            });
        }

        public void ShowDialog(float duration = 0f) {
            dialog.gameObject.SetActive(true);
            dialog.alpha = 0f;
            // The buttons stay non-interactable while the panel fades in and are enabled only when
            // the fade completes, so a half-visible dialog cannot be clicked.
            plivacyPolicyButton.interactable = false;
            acceptButton.interactable = false;
            this.DoOnEveryUpdate(duration, t => {
                var r = t / duration;
                dialog.alpha = Mathf.Lerp(0f, 1f, r);
            }, () => {
                dialog.alpha = 1f;
                plivacyPolicyButton.interactable = true;
                acceptButton.interactable = true;
            });
        }

        public void HideDialog(float duration = 0f) {
            // The buttons are disabled before the fade starts, so no click lands while the panel
            // fades out.
            plivacyPolicyButton.interactable = false;
            acceptButton.interactable = false;
            this.DoOnEveryUpdate(duration, t => {
                var r = t / duration;
                dialog.alpha = Mathf.Lerp(1f, 0f, r);
            }, () => {
                dialog.alpha = 0f;
                dialog.gameObject.SetActive(false);
            });
        }

        public void ShowIndicator() {
            // Any running spin is stopped first, so two coroutines never rotate the indicator at
            // once.
            if (rotateIndicator != null) {
                StopCoroutine(rotateIndicator);
            }
            indicator.gameObject.SetActive(true);
            rotateIndicator = this.DoRepeatedly(0.1f, _ => {
                // Each step turns the indicator 30 degrees about the z axis, so 12 steps make a
                // full turn.
                indicator.Rotate(Vector3.forward * 30f);
            });
        }

        public void HideIndicator() {
            if (rotateIndicator != null) {
                StopCoroutine(rotateIndicator);
            }
            indicator.gameObject.SetActive(false);
        }
    }
}

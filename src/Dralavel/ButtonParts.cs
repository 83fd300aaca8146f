/*
 * Adds click handling to an image part: a click either plays a short press animation on
 * buttonImage and raises the serialized onClick event from that animation's completion callback,
 * or raises the event at once when useAniamtion is off. One-shot buttons stop receiving raycasts
 * right after their first click. Show and Hide act on buttonImage and on an optional child
 * CanvasGroup together with the base part.
 */
using HyperCasual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Dralavel
{
    public class ButtonParts : ImageParts, IPointerClickHandler
    {
        [SerializeField] protected ImageParts buttonImage;
        [SerializeField] private bool isOnlyOnce;
        [SerializeField] private bool useAniamtion = true;
        [SerializeField] private UnityEvent onClick;

        private CanvasGroup canvasGroup;

        protected override void Awake()
        {
            base.Awake();
            canvasGroup = GetComponentInChildren<CanvasGroup>();
        }

        public void OnPointerClick(PointerEventData data)
        {
            if (useAniamtion == true)
            {
                PlayAnimation();
            }
            else
            {
                OnClick();
            }

            // This runs right after the click, so a one-shot button is already blocked while its
            // animation plays and before onClick fires.
            if (isOnlyOnce == true)
            {
                UpdateRaycastTarget(false);
            }
        }

        protected virtual void PlayAnimation()
        {


            buttonImage.MovePosition(Vector2.zero, Vector2.down * 10f, 0.125f, () =>
            {
                OnClick();
            });
        }

        protected virtual void OnClick()
        {
            onClick.Invoke();
        }

        public override void ChangeColor(Color color)
        {
            buttonImage.ChangeColor(color);
        }

        public virtual void Ignore()
        {
            UpdateRaycastTarget(false);
        }

        public virtual void Enable()
        {
            UpdateRaycastTarget(true);
        }

        public override void Hide()
        {
            base.Hide();
            buttonImage.Hide();

            // GetComponentInChildren can return null when there is no CanvasGroup, so the alpha
            // change is optional.
            if (canvasGroup != null)
            {
                canvasGroup.alpha = 0;
            }
        }

        public override void Show()
        {
            base.Show();
            buttonImage.Show();

            if (canvasGroup != null)
            {
                canvasGroup.alpha = 1;
            }
        }
    }
}

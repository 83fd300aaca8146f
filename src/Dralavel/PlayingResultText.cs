/*
 * Shows a floating "+value" label above the object tagged Player, starting from that object's
 * world position raised 0.7 units and converted to screen space. OnActivate finds the player once
 * and caches it, which Display needs because SetPos reads player.position. Display hands
 * DoCoroutine the 0.5 duration, the movement curve and PlayEffect. PlayEffect moves the label 70
 * units up through movementCurve and fades its alpha to zero through colorCurve. The completion
 * callback deactivates the object.
 */
using UnityEngine;

namespace Dralavel
{
    public class PlayingResultText : TextParts
    {
        Transform player;
        [SerializeField]
        AnimationCurve colorCurve;
        Coroutine cor;

        Color eColor;
        Vector3 sPos, ePos;

        public void Display(int value)
        {
            string plus = "+" + value;
            SetPos();
            Show();
            UpdateText(plus);

            // Stopping the running coroutine first means a second Display restarts the rise from
            // the new position, instead of two animations writing the same color and position.
            if (cor != null) StopCoroutine(cor);

            eColor = InitColor;
            eColor.a = 0f;
            sPos = MyPos;
            ePos = MyPos + Vector3.up * 70;

            cor = StartCoroutine(DoCoroutine(0.5f, movementCurve, PlayEffect, () =>
            {
                gameObject.SetActive(false);
            }));
        }

        void SetPos()
        {
            var pos = RectTransformUtility.WorldToScreenPoint(Camera.main, player.position + Vector3.up * 0.7f);
            rectTrans.position = pos;
        }

        void PlayEffect(AnimationCurve animationCurve, float currentRate)
        {
            float moveRate = animationCurve.Evaluate(currentRate);
            float colorRate = colorCurve.Evaluate(currentRate);

            text.color = Color.Lerp(InitColor, eColor, colorRate);
            rectTrans.localPosition = Vector3.Lerp(sPos, ePos, moveRate);
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            rectTrans.localScale = Vector3.one;

            // The player is looked up by tag only while the cache is empty; a null result from
            // FindWithTag would throw on .transform.
            if (player != null) return;

            player = GameObject.FindWithTag("Player").transform;
        }
    }
}

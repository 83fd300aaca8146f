/*
 * Wraps the sibling Image as a UI part, with show/hide toggling the Image itself, sprite and fill
 * access, and colour changes. A timed colour fade hands the private ChangeColor to DoCoroutine as
 * its per-step callback, which blends between the stored start and end colours through
 * imageColorCurve.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

namespace Dralavel {
	/// <summary>
	/// uGUI(parent:Panel) → Image
	/// </summary>
	[RequireComponent (typeof (Image))]
	public class ImageParts : uGUIParts {
		#region Variable
        // イメージへの参照
		protected Image image;
		Color startColor, endColor;//色
		Coroutine imageColorCor;//色変更用のコルーチン
		[SerializeField] AnimationCurve imageColorCurve;
		#endregion
		#region Property
		public Sprite MySprite{
			get{
				return image.sprite;
			}
		}
		#endregion
		#region MonoBehaviour
		protected override void Awake()
		{
			// The Image reference is taken before the base Awake runs.
			image = GetComponent<Image>();
			// 親のAwakeも呼ぶ
			base.Awake();
		}
		#endregion
		#region Public
        /// <summary>
        /// rayを飛ばすかどうか
        /// </summary>
        /// <param name="isTrigger">If set to <c>true</c> is trigger.</param>
		public void UpdateRaycastTarget(bool isTrigger){
			image.raycastTarget = isTrigger;
		}
		public override void Show () {
			image.enabled = true;
		}
		public override void Hide () {
			// Fetches the Image if Hide is called before Awake has assigned it.
			if (image == null) {
				image = GetComponent<Image> ();
			}
			image.enabled = false;
		}

		public void ChangeImage(Sprite sprite){
			image.sprite = sprite;
		}
		//スタートとエンドを指定して変更する
		void ChangeColor (AnimationCurve animationCurve, float currentRate) {
			// The curve turns progress into a blend factor. For example, a curve value of 0.5
			// gives the colour halfway between startColor and endColor; Color.Lerp clamps the
			// factor to 0..1.
			float value = animationCurve.Evaluate (currentRate);
			image.color = Color.Lerp (startColor, endColor, value);
		}
		public void ChangeColor (Color _startColor, Color idealColor, float duration, Action onFinish = null) {
			startColor = _startColor;
			endColor = idealColor;
			// A zero or negative duration becomes one millisecond, so the fade still gets a
			// positive length.
			if (duration <= 0) {
				duration = 0.001f;
			}
			// Stops any running fade, so only one coroutine writes the colour at a time.
			if (imageColorCor != null) {
				StopCoroutine (imageColorCor);
			}
			imageColorCor = StartCoroutine (DoCoroutine (duration, imageColorCurve, ChangeColor, onFinish));
		}
		public void ChangeColor (Color idealColor, float duration) {
			// Fades from whatever colour the image has now.
			ChangeColor (image.color, idealColor, duration);
		}
		public override void ChangeColor (Color color) {
			image.color = color;
		}

		public virtual void UpdateFillAmount(float rate){
			image.fillAmount = rate;
		}

		public virtual float FillAmount{
			get{
				return image.fillAmount;
			}
		}
		#endregion
	}
}

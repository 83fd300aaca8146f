/*
 * Shows a transient message. Display returns the text to the position captured in Awake, shows it,
 * and restarts one coroutine that slides it up 150 units into place while fading by curve, then
 * hides it.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

namespace Dralavel
{
	/// <summary>
	/// Doneくんみたいなやつ
	/// </summary>
	public class Message : TextParts
	{
		/// <summary>
		/// 文字の色。こちらはアルファ値のみを使用する
		/// </summary>
		[SerializeField]
		private AnimationCurve colorCurve = default;

		/// <summary>
		/// 現在処理中のコルーチンを格納する変数
		/// </summary>
		private Coroutine cor = default;

		/// <summary>
		/// 初期座標を格納する変数
		/// </summary>
		private Vector3 initPos = default;

		protected override void Awake()
		{
			base.Awake();
			// This must run after base.Awake, which caches the rectTrans that MyPos reads; initPos
			// is the slide's end point.
			initPos = MyPos;
		}

		/// <summary>
		/// 演出を開始する関数。
		/// </summary>
		/// <param name="text">表示文字列</param>
		/// <param name="duration">掛ける時間</param>
		public void Display(string text, float duration = 0.5f)
		{
			SetPos();
			Show();
			UpdateText(text);

			// Stopping the earlier run keeps two coroutines from writing color and position in the
			// same frame.
			if (cor != null)
			{
				StopCoroutine(cor);
			}

			cor = StartCoroutine(Do(duration));
		}

		private void SetPos()
		{
			MovePosition(initPos);
		}

		protected IEnumerator Do(float duration)
		{
			// 現在の時間
			float currentTime = 0f;

			// 現在の比率
			float currentRate = 0f;

			Color startColor = InitColor;
			startColor.a = 0;
			// For example, a rest y of 0 gives a start y of -150.
			Vector3 startPos = initPos - (Vector3.up * 150f);
			Vector3 endPos = initPos;

			// 繰り返し
			while (currentRate < 1.0f)
			{
				// Timeを加算する
				currentTime += Time.deltaTime;

				// レートを計算する
				currentRate = Mathf.Clamp01(currentTime / duration);

				// カラー情報を変更する
				float colorCoefficient = colorCurve.Evaluate(currentRate);
				// A curve value of 0 gives the initial color and 1 gives full transparency, so the
				// curve maps time to how faded the text is.
				text.color = Color.Lerp(InitColor, startColor, colorCoefficient);

				// 座標情報を変更する
				float posCoefficient = movementCurve.Evaluate(currentRate);
				rectTrans.localPosition = Vector3.Lerp(startPos, endPos, posCoefficient);

				yield return null;
			}

			Hide();
		}
	}
}

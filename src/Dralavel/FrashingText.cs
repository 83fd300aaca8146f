/*
 * Makes the text blink while active. Activation starts an endless loop that fades alpha to zero,
 * fades back to the initial color, then pauses 0.1 seconds; deactivation stops that loop.
 */
using UnityEngine;
using System.Collections;

namespace Dralavel
{
	/// <summary>
	/// 点滅してるテキスト。
	/// </summary>
	public class FrashingText : TextParts
	{
		[SerializeField]
		private float frashDuration = 0f;

		/// <summary>
		/// 現在動いてる処理を取っておくやつ。
		/// </summary>
		private Coroutine cor = default;

		protected override void OnActivate()
		{
			base.OnActivate();

			cor = StartCoroutine(Frash());
		}

		protected override void OnDeactivate()
		{
			base.OnDeactivate();

			if (cor == null)
			{
				return;
			}

			StopCoroutine(cor);
		}

		private IEnumerator Frash()
		{
			Color initColor = InitColor;
			Color idealColor = initColor;

			// カラーアルファだけ0
			idealColor.a = 0;
			float waitTime = 0.1f;

			// 見えなくしたり、初期色に戻したりを無限に繰り返すだけ。
			while (true)
			{
				// Yielding the returned Coroutine waits for the fade to finish; a frashDuration of
				// zero or less becomes 0.001 seconds inside ChangeTextColor.
				yield return ChangeTextColor(idealColor, frashDuration);
				yield return ChangeTextColor(InitColor, frashDuration);

				yield return new WaitForSeconds(waitTime);
			}
		}
	}
}

/*
 * Each activation fades the text from its initial color, with alpha lowered by one, up to that
 * initial color over fadeDuration.
 */
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	/// 有効化されたとき、Fadeします
	/// </summary>
	public class FadeInText : TextParts
	{
		/// <summary>
		/// 徐々に透明度を上げていくFadeに掛ける時間
		/// </summary>
		[SerializeField]
		private float fadeDuration = 0.5f;

		protected override void OnActivate()
		{
			base.OnActivate();
			Color idealColor = InitColor;
			ChangeTextColor(idealColor - new Color(0, 0, 0, 1f), idealColor, fadeDuration);
		}
	}
}

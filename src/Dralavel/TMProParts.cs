using UnityEngine;
using TMPro;


namespace Dralavel
{
	/// <summary>
	/// Same contract as TextParts but for TextMeshProUGUI; unlike TextParts it applies no
	/// environment font or language key.
	/// </summary>
	[RequireComponent(typeof(RectTransform), typeof(TextMeshProUGUI))]
	public class TMProParts : BaseTextParts
	{
		/// <summary>
		/// テキスト UniTextパーツ
		/// </summary>
		protected TextMeshProUGUI text = default;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			// キャッシュ
			text = GetComponent<TextMeshProUGUI>();

			// Captured before base.Awake, because hideOnAwake may call Hide from there.
			InitColor = text.color;

			base.Awake();
		}

		/// <summary>
		/// テキストを可視化する
		/// </summary>
		public override void Show()
		{
			text.enabled = true;
		}

		public void Show(string text)
		{
			UpdateText(text);
			Show();
		}

		/// <summary>
		/// テキストを不可視化する。
		/// </summary>
		public override void Hide()
		{
			if (text == null)
			{
				// Hide may be called from base.Awake before text is cached, so the component is
				// fetched on demand.
				text = GetComponent<TextMeshProUGUI>();
			}
			text.enabled = false;
		}

		/// <summary>
		/// カーブから、テキストの色情報を変更します。
		/// </summary>
		/// <param name="animationCurve">色情報を変更するAnimationCurve。</param>
		/// <param name="currentRate">現在のレート。</param>
		protected override void ChangeTextColor(AnimationCurve animationCurve, float currentRate)
		{
			float coefficient = animationCurve.Evaluate(currentRate);
			text.color = Color.Lerp(startColor, endColor, coefficient);
		}

		/// <summary>
		/// 色情報を、現在の色情報から、理想の色情報に変更するコルーチン。
		/// </summary>
		/// <returns>色情報を変更するコルーチン。</returns>
		/// <param name="idealColor">理想の色情報</param>
		/// <param name="duration">変更して感覚</param>
		public override Coroutine ChangeTextColor(Color idealColor, float duration)
		{
			// Starts from the current colour, so a fade that is interrupted continues from where
			// it stopped.
			return ChangeTextColor(text.color, idealColor, duration);
		}

		/// <summary>
		/// 色情報を、引数から色情報を変更する。
		/// </summary>
		/// <param name="color">色。</param>
		public override void ChangeTextColor(Color color)
		{
			text.color = color;
		}

		/// <summary>
		/// 空白文字列に置き換えます
		/// </summary>
		public override void ResetText()
		{
			text.text = string.Empty;
		}

		/// <summary>
		/// テキストを更新する
		/// </summary>
		/// <param name="newText">お望みのテキストを、自由に記述してください。</param>
		public override void UpdateText(string newText)
		{
			text.text = newText;
		}
	}
}

using System;
using UnityEngine;


namespace Dralavel
{
	/// <summary>
	/// Base for localized text parts; subclasses supply the actual colour and text writes by
	/// overriding the virtual members.
	/// </summary>
	public abstract class BaseTextParts : uGUIParts
	{
		/// <summary>
		/// Read by subclasses to decide whether to replace the text with a localized string.
		/// </summary>
		public string LanguageKey => languageKey;

		/// <summary>
		///	言語ごとの翻訳用キー
		/// </summary>
		[SerializeField]
		protected string languageKey = default;

		/// <summary>
		/// 初期色
		/// </summary>
		public Color InitColor { get; protected set; }

		/// <summary>
		/// Endpoints of the current colour tween, read by the per-frame ChangeTextColor override.
		/// </summary>
		protected Color startColor = default;
		protected Color endColor = default;

		/// <summary>
		/// 色情報の変更に使用する補間方法
		/// </summary>
		[SerializeField]
		private AnimationCurve textColorCurve = default;

		/// <summary>
		/// Only one colour tween runs at a time; starting another stops the previous one.
		/// </summary>
		private Coroutine colorCor = default;

		/// <summary>
		/// カーブから、テキストの色情報を変更します。
		/// </summary>
		/// <param name="animationCurve">色情報を変更するAnimationCurve。</param>
		/// <param name="currentRate">現在のレート。</param>
		protected virtual void ChangeTextColor(AnimationCurve animationCurve, float currentRate) { }

		/// <summary>
		/// 色情報を、引数で与えられた色情報から、理想の色情報に変更するコルーチン。
		/// </summary>
		/// <returns>色情報を変更するコルーチン。</returns>
		/// <param name="_startColor">開始時の色。</param>
		/// <param name="idealColor">理想の色情報</param>
		/// <param name="duration">変更して感覚</param>
		public Coroutine ChangeTextColor(Color _startColor, Color idealColor, float duration)
		{
			return ChangeTextColor(_startColor, idealColor, duration, null);
		}

		/// <summary>
		/// 色情報を、引数で与えられた色情報から、理想の色情報に変更するコルーチン。
		/// </summary>
		/// <returns>色情報を変更するコルーチン。</returns>
		/// <param name="_startColor">開始時の色。</param>
		/// <param name="idealColor">理想の色情報</param>
		/// <param name="duration">変更して感覚</param>
		/// <param name="onFinish">終了後処理。</param>
		public Coroutine ChangeTextColor(Color _startColor, Color idealColor, float duration, Action onFinish)
		{
			startColor = _startColor;
			endColor = idealColor;

			// A zero or negative duration is raised to 0.001 seconds, so the tween still completes
			// in one frame and DoCoroutine never divides by zero.
			if (duration <= 0) { duration = 0.001f; }

			if (colorCor != null)
			{
				// Stopping the old tween here means its onFinish never runs.
				StopCoroutine(colorCor);
			}

			// The method group resolves to the protected (AnimationCurve, float) overload, which
			// writes the colour each frame.
			colorCor = StartCoroutine(DoCoroutine(duration, textColorCurve, ChangeTextColor, onFinish));

			return colorCor;
		}

		/// <summary>
		/// 色情報を、現在の色情報から、理想の色情報に変更するコルーチン。
		/// </summary>
		/// <returns>色情報を変更するコルーチン。引数によっては返却されないことがある。引数を見て各自で判定してください。</returns>
		/// <param name="idealColor">理想の色情報</param>
		/// <param name="duration">変更して感覚</param>
		public virtual Coroutine ChangeTextColor(Color idealColor, float duration)
		{
			// The base class has no colour to start from, so it returns null; callers that yield
			// on this simply wait one frame.
			return null;
		}

		/// <summary>
		/// 色情報を、引数から色情報を変更する。
		/// </summary>
		/// <param name="color">色。</param>
		public virtual void ChangeTextColor(Color color)
		{
			// DoNothing
		}

		/// <summary>
		/// 色情報を変更する
		/// </summary>
		public override void ChangeColor(Color color)
		{
			// Routes the shared uGUIParts colour call to the text colour.
			ChangeTextColor(color);
		}

		/// <summary>
		/// 空白文字列に置き換えます
		/// </summary>
		public virtual void ResetText()
		{
			// DoNothing
		}

		/// <summary>
		/// テキストを更新する
		/// </summary>
		/// <param name="newText">お望みのテキストを、自由に記述してください。</param>
		public virtual void UpdateText(string newText)
		{
			// DoNothing
		}
	}
}

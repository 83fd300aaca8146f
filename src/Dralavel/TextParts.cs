using UnityEngine;
using UnityEngine.UI;


namespace Dralavel
{
	[RequireComponent(typeof(Text))]
	public class TextParts : BaseTextParts
	{
		/// <summary>
		/// テキスト UniTextパーツ
		/// </summary>
		protected Text text = default;

		/// <summary>
		/// Awake
		/// </summary>
		protected override void Awake()
		{
			// キャッシュ
			text = GetComponent<Text>();

			// InitColor is read before base.Awake, which may call Hide when hideOnAwake is set.
			InitColor = text.color;

			base.Awake();

			// Runs after base.Awake, so the environment font and localized text override whatever
			// the Text held in the scene; runs again on every language change.
			LanguageTranslater.AddActiveChangeListener(UpdateFont);
		}

		protected virtual void OnDestroy()
		{
			LanguageTranslater.RemoveActiveChangeListener(UpdateFont);
		}

		/// <summary>
		/// フォントを更新
		/// </summary>
		private void UpdateFont()
		{
			// EnvironmentManager must already exist when this Awake runs, because the instance is
			// dereferenced without a check.
			Environment environment = SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment;

			if (environment != null)
			{
				// MyEnvが指定されている場合は強制的に上書き
				if (environment.HasFont)
				{
					// Passing null leaves the current font, because UpdateFont(Font) returns early
					// on null.
					UpdateFont(environment.GetFont(LanguageTranslater.CurrentLanguage));
				}
			}

			// 言語キーが指定されている場合は、この言語キーに対応するテキストに上書きして表示
			if (LanguageKey != string.Empty)
			{
				// Only a key that is not empty replaces the text; otherwise the text set in the
				// scene stays.
				UpdateText(LanguageTranslater.Loc(LanguageKey));
			}
		}

		/// <summary>
		/// テキストを有効化したときに呼ばれる関数。
		/// </summary>
		protected override void OnActivate()
		{
			base.OnActivate();
		}

		/// <summary>
		/// テキストを可視化する
		/// </summary>
		public override void Show()
		{
			// Only the Text component is toggled; the GameObject and IsActive are left unchanged.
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
			// Hide can be reached from base.Awake before text is cached, so the component is
			// fetched here if needed.
			if (text == null)
			{
				text = GetComponent<Text>();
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
			// Called each frame by DoCoroutine; startColor and endColor are set by the base
			// ChangeTextColor before the tween starts.
			text.color = Color.Lerp(startColor, endColor, coefficient);
		}

		/// <summary>
		/// 色情報を、引数で与えられた色情報から、理想の色情報に変更するコルーチン。
		/// </summary>
		/// <returns>色情報を変更するコルーチン。</returns>
		/// <param name="idealColor">理想の色情報</param>
		/// <param name="duration">変更して感覚</param>
		public override Coroutine ChangeTextColor(Color idealColor, float duration)
		{
			// Fades from the colour shown now, so calling this again mid-fade continues from the
			// colour reached so far.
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

		/// <summary>
		/// フォントを更新する
		/// </summary>
		/// <param name="newFont">新しいフォント。nullの場合は何もしない。</param>
		public void UpdateFont(Font newFont)
		{
			if (newFont == null)
			{
				return;
			}

			text.font = newFont;
		}
	}
}

/*
 * On activation, fills the localized "clear.pass" format with the current level index plus one, so
 * level 0 shows 1.
 */
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	/// レベル挑戦フェイズクリア時の「ただいま X 面クリア」を表示するText
	/// </summary>
	public class LevelClearPhrase : TextParts
	{
		protected override void OnActivate()
		{
			base.OnActivate();

			int levelNum = SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel + 1;
			UpdateText(string.Format(LanguageTranslater.Loc("clear.pass"), levelNum));
		}
	}
}

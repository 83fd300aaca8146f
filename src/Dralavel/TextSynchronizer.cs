using UnityEngine;

namespace Dralavel
{
	/// <summary>
    /// TextPartsに、プレイヤーのHPを表示させたい。
	/// このコンポーネントをアタッチして、ReactiveSingle Classの更新をリッスンさせて、　値を渡せるようにする
    /// <para></para>
    /// どうやって？
	/// Inspector上で_Player_ReactObj.My_HPを読み込ませて、それをGetComponent ⇒ (型)GetValue()⇒ TextPartsにUpdateTextして終わり。
    /// 途中の値はListenValueChangeメソッドに。
	/// </summary>
	[RequireComponent(typeof(TextParts))]
	public class TextSynchronizer : MonoBehaviour
    {
        /// <summary>
        /// テキストを表示するやつ
        /// </summary>
		private TextParts syncText = default;

        /// <summary>
        /// MonoBehaviour
        /// </summary>
		private void Awake()
        {
            // RequireComponent ensures a TextParts is present to cache.
            syncText = GetComponent<TextParts>();
        }

        /// <summary>
        /// @Listen from ReactiveObject
        /// </summary>
        /// <param name="text"></param>
		public void SyncText(string text)
        {
            // Intended as a listener callback that forwards each new value as the displayed
            // string.
            syncText.UpdateText(text);
        }
	}
}

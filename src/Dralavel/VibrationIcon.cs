/*
 * Toggles vibration from a UI icon. The setting is kept in Config, stored encrypted in PlayerPrefs
 * under a fixed key, and passed to VibrationManager. The icon shows it with a sprite and colour
 * for each state.
 */
using UnityEngine;

using HyperCasual.Vibration;

namespace Dralavel {
	//バイブをon,offしてくれるスクリプト
	public class VibrationIcon : ImageParts {
		#region SerializeField
	    [SerializeField] Sprite enableState, disableState;
		const string key = "Vibration";
		[SerializeField] Color activeColor, deactiveColor;
		#endregion
		#region MonoBehaviour
		protected override void OnActivate () {
			base.OnActivate ();
			// Reloads the stored setting on every activation, defaulting to on when nothing is
			// saved.
			Config.Instance.CanPlayVibration = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool (key, true);
			VibrationManager.Instance.SetEnable (Config.Instance.CanPlayVibration);
			UpdateState (Config.Instance.CanPlayVibration);
		}
		#endregion
		#region Public
		public void OnClick () {
			ChangeMode ();
		}
		#endregion
		// Private
		void ChangeMode () {
			Config.Instance.CanPlayVibration = !Config.Instance.CanPlayVibration;
			// The new value is stored under the same key OnActivate reads, so the choice persists
			// across sessions.
			HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool (key, Config.Instance.CanPlayVibration);
			VibrationManager.Instance.SetEnable (Config.Instance.CanPlayVibration);
			UpdateState (Config.Instance.CanPlayVibration);
		}

		void UpdateState (bool isActive) {
			ChangeImage (isActive ? enableState : disableState);
			if (isActive) {
				ChangeColor (activeColor);
			} else {
				ChangeColor (deactiveColor);
			}
		}
	}
}

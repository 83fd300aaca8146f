/*
 * Sound-effect toggle icon: the on/off flag lives in Config.CanPlaySound and is saved as an
 * encrypted bool under the "SE" key. Activation loads the saved flag, defaulting to on when
 * nothing is stored. Each click flips the flag, saves it, then swaps the sprite and tint to match.
 */
using HyperCasual;
using HyperCasual.IOUtility;
using UnityEngine;

namespace Dralavel
{
    public class SeIcon : ImageParts
    {
        [SerializeField] private Sprite enableState;
        [SerializeField] private Sprite disableState;
        private const string key = "SE";

        [SerializeField] private Color activeColor;
        [SerializeField] private Color deactiveColor;

        protected override void OnActivate()
        {
            base.OnActivate();
            SingletonMonoBehaviour<Config>.Instance.CanPlaySound = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(key, true);
            UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlaySound);
        }

        public void OnClick()
        {
            ChangeMode();
        }

        private void ChangeMode()
        {
            SingletonMonoBehaviour<Config>.Instance.CanPlaySound = !SingletonMonoBehaviour<Config>.Instance.CanPlaySound;
            // The value is saved after the flip, so what is stored matches Config and the next
            // activation restores it.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(key, SingletonMonoBehaviour<Config>.Instance.CanPlaySound);
            UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlaySound);
        }

        private void UpdateState(bool isActive)
        {
            ChangeImage(isActive ? enableState : disableState);

            if (isActive == true)
            {
                ChangeColor(activeColor);
            }
            else
            {
                ChangeColor(deactiveColor);
            }

        }
    }
}

/*
 * One skin thumbnail in the selector. SetSkin stores the skin and draws it, and Refresh redraws
 * the thumbnail, colors and the selected and new marks from the skin's current state. Clicks and
 * long presses go to the SkinSelector singleton, which also supplies the colors.
 */
using Dralavel;
using HyperCasual.User;
using HyperCasual.UI;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.User.UI
{
    public class SkinItem : MonoBehaviour
    {
        [SerializeField]
        private Button thumbnail = null;

        [SerializeField]
        private GameObject selectedMark = null;

        [SerializeField]
        private GameObject newMark = null;

        [System.NonSerialized]
        private Skin skin;

        public void SetSkin(Skin skin)
        {
            this.skin = skin;

            Refresh();
        }

        public void Refresh()
        {
            thumbnail.interactable = true;

            Color availableColor = SingletonMonoBehaviour<SkinSelector>.Instance.AvailableColor;
            Color unavailableColor = SingletonMonoBehaviour<SkinSelector>.Instance.UnavailableColor;

            thumbnail.image.sprite = skin.Thumbnail;

            // fadeDuration is set to zero while the new colors are applied, so the button changes
            // to them at once instead of fading. It is then restored, so later presses fade as
            // before.
            ColorBlock colors = thumbnail.colors;
            float fadeDuration = colors.fadeDuration;
            colors.fadeDuration = 0f;
            if (skin.IsAvailable())
            {
                colors.normalColor = availableColor;
                // The pressed color is a 90/10 blend; with the default white and black colors it
                // gives (0.9, 0.9, 0.9, 1).
                colors.pressedColor = availableColor * 0.9f + unavailableColor * 0.1f;
            }
            else
            {
                colors.normalColor = unavailableColor;
                colors.pressedColor = unavailableColor;
            }
            // The highlight color matches the normal color, so hovering does not change the look.
            colors.highlightedColor = colors.normalColor;
            thumbnail.colors = colors;
            colors = thumbnail.colors;
            colors.fadeDuration = fadeDuration;
            thumbnail.colors = colors;

            selectedMark.SetActive(skin.IsSelected);
            newMark.SetActive(skin.IsNew());
        }

        public void OnClickButton()
        {
            SingletonMonoBehaviour<SkinSelector>.Instance.OnClickSkin(skin);
        }

        public void OnLongPressButton()
        {
            SingletonMonoBehaviour<SkinSelector>.Instance.OnLongPressSkin(skin);
        }
    }
}

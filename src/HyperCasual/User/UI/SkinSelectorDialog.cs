/*
 * Opens a dialog showing a skin's thumbnail and achievement text. The progress gauge appears only
 * for skins with an Achievement, filled from its ratio and ratio text. Hide deactivates the whole
 * dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using HyperCasual.UI;

namespace HyperCasual.User.UI {
    public class SkinSelectorDialog : MonoBehaviour {

        [SerializeField]
        Image thumbnail;

        [SerializeField]
        Text label;

        [SerializeField]
        Gauge gauge;


        public void Show(Skin skin)
        {
            gameObject.SetActive(true);
            thumbnail.sprite = skin.Thumbnail;

            label.text = skin.GetAchievementText();

            if(skin.Achievement != null)
            {
                gauge.gameObject.SetActive(true);
                gauge.SetRatio(skin.Achievement.GetRatio());
                gauge.SetLabel(skin.Achievement.GetRatioText());
            }else
            {
                // Hiding keeps a gauge from a skin shown earlier from staying visible.
                gauge.gameObject.SetActive(false);
            }
        }

        public void Hide() => gameObject.SetActive(false);
    }
}

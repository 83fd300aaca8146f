/*
 * Switches a shop cell's overlay between three modes: a coin price with its icon, an achievement
 * gauge, or nothing for unlocked items. Each mode hides the parts it does not use.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class SkinItemInfo : MonoBehaviour
    {
        [SerializeField] private ImageParts icon;
        [SerializeField] private TextParts priceText;
        [SerializeField] private GaugeParts gauge;

        public void ShowCoin(int price)
        {
            priceText.Show(price.ToString());
            icon.Show();
            gauge.Hide();
        }

        public void ShowAchievement(float rate)
        {
            gauge.Show();
            // The gauge shows the remaining share: a rate of 0.3 gives a fill of 0.7.
            gauge.UpdateFillAmount(1 - rate);
            priceText.Hide();
            icon.Hide();
        }

        public void HideAll()
        {
            icon.Hide();
            priceText.Hide();
            gauge.Hide();
        }
    }
}

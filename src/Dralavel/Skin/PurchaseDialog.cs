/*
 * Purchase prompt for one skin item, with a layout chosen by item type. Coin items show a buy
 * question and the price, make the coin block visible and hide the gauge. Achievement items show
 * the achievement description, the achievement block and a gauge filled from the achievement's
 * ratio and ratio text. The purchase button defers to ShopManager.OnTapPurchase, which acts on the
 * item stored when ShopManager opened this dialog.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class PurchaseDialog : Dialog
    {
        [SerializeField]
        ImageParts thumbnail;
        [SerializeField]
        TextParts priceText;
        [SerializeField]
        GaugeParts gauge;
        [SerializeField]
        RectTransform coinType;
        [SerializeField]
        RectTransform achievementType;

        void UpdatePrice(int price)
        {
            priceText.UpdateText(price.ToString());
        }

        void UpdateThumbnail(Sprite sprite)
        {
            thumbnail.ChangeImage(sprite);
        }

        public void Show(SkinItem item)
        {
            UpdateThumbnail(item.Thumbnail.MySprite);

            if(item.MySkinItemType == SkinItemType.Coin)
            {
                messageText.UpdateText("Do you want to\nbuy new skin?");
                UpdatePrice(item.Price);
                coinType.gameObject.SetActive(true);
                achievementType.gameObject.SetActive(false);
                gauge.Hide();
            }

            // An item of any other type matches neither branch and keeps the previous message and
            // layout.
            if(item.MySkinItemType == SkinItemType.Achievement)
            {
                messageText.UpdateText(AlignMessage(item.MyAchievement.GetDescription()));
                coinType.gameObject.SetActive(false);
                achievementType.gameObject.SetActive(true);
                gauge.Show();
                gauge.UpdateFillAmount(item.MyAchievement.GetRatio());
                gauge.UpdateProgressText(item.MyAchievement.GetRatioText());
            }

            Show();
        }

        public void OnTapPurchaseButton()
        {
            ShopManager.Instance.OnTapPurchase();
        }
    }
}

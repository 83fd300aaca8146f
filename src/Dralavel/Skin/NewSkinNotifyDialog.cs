/*
 * Announces the skin item that ShopManager recorded as newly unlocked by an achievement. It shows
 * the item's thumbnail and, if the item has an achievement, its description, then runs two scale
 * steps on the window. Use selects the item through ShopManager and closes; Cancel only closes.
 * Closing hides the NewSkinNotify event and deactivates the description, so a later item without
 * an achievement shows no stale text.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class NewSkinNotifyDialog : Dialog
    {
        [SerializeField]
        ImageParts thumbnail;
        [SerializeField]
        ImageParts window;
        [SerializeField]
        TextParts disctiption;

        SkinItem target;

        void UpdateThumbnail(Sprite sprite)
        {
            thumbnail.ChangeImage(sprite);
        }

        public override void Show()
        {
            // UpdateNewUnlockedAchievementItem must have stored an item first; a null target
            // throws here.
            target = ShopManager.Instance.NewUnlockedAchievementItem;

            if (target.HasAchievement)
            {
                disctiption.UpdateText(target.MyAchievement.GetDescription());
                disctiption.Activate();
            }

            UpdateThumbnail(target.Thumbnail.MySprite);
            base.Show();
            window.ChangeScale(Vector3.one, Vector3.one, 0.3f, () =>
            {
                window.ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.2f, null);
            });
        }

        public void OnTapUseButton()
        {
            ShopManager.Instance.OnSelectItem(target);
            HideEvent();
        }

        public void OnTapCancelButton()
        {
            HideEvent();
        }

        void HideEvent()
        {
            PanelSwitcher.Instance.HideEvent(PanelType.NewSkinNotify);
            disctiption.Deactivate();
        }
    }
}

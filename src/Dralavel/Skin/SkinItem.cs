/*
 * One cell in the skin shop, bound to a SkinInfo by Initialize. Initialize must run after Awake
 * has found the child SkinItemInfo and before any property that reads the info. It builds a
 * storage key from the shop type and skin key, loads the encrypted unlocked flag under that key,
 * and then shows a price, an achievement gauge or a cleared display. Clicks select unlocked items
 * through ShopManager and send locked ones to its dialog; Unlock saves the flag once and reports
 * it to analytics.
 */
using HyperCasual;
using HyperCasual.Analytics;
using HyperCasual.Debugger;
using HyperCasual.IOUtility;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    public class SkinItem : ImageParts, IPointerClickHandler
    {
        [SerializeField] private Color selectedColor;
        [SerializeField] private ImageParts thumbnail;
        [SerializeField] private ImageParts choiseIcon;
        private SkinInfo mySkinInfo;

        private string MyKey;

        private SkinItemInfo itemInfo;
        private string itemName;
        private const string TotalSkinItemKey = "TotalSkin";

        private readonly string[] DefaultUnlockSkinKeys = new[] { "DefaultCar" };

        public int Price => mySkinInfo.Price;
        public int Order => mySkinInfo.Order;
        public bool IsHide => mySkinInfo.IsHide;
        public ImageParts Thumbnail => thumbnail;

        public SkinItemType MySkinItemType => mySkinInfo.MyItemType;
        public Achievement MyAchievement => mySkinInfo.MyAchievement;
        public GameObject MyItem => mySkinInfo.MySkin;
        public ShopType MyShopType { get; private set; }

        public bool IsUnlocked { get; private set; }

        public bool HasAchievement => MyAchievement != null;

        protected override void Awake()
        {
            base.Awake();
            itemInfo = GetComponentInChildren<SkinItemInfo>();
        }

        public void Initialize(SkinInfo skinInfo, ShopType shopType)
        {
            mySkinInfo = skinInfo;
            MyShopType = shopType;
            // The shop type's integer value prefixes the key, e.g. value 1 with key "DefaultCar"
            // gives "1_DefaultCar", so the same skin is saved separately for each shop type.
            MyKey = (int)MyShopType + "_" + mySkinInfo.UniqueKey;

            // Hidden skins return before their unlock state is loaded, so IsUnlocked stays false
            // for them.
            if (IsHide)
            {
                gameObject.SetActive(false);
                return;
            }

            itemInfo.ShowCoin(Price);
            thumbnail.ChangeImage(skinInfo.Thumbnail);
            choiseIcon.Hide();

            SetState();

            if (MySkinItemType == SkinItemType.Normal)
            {
                itemInfo.ShowCoin(Price);
            }

            if (MySkinItemType == SkinItemType.Achievement)
            {
                SetAchievement(MyAchievement);
            }

            if (IsUnlocked == true)
            {
                UpdateUnlockStyle();
            }
        }

        private void SetAchievement(Achievement achievement)
        {
            // This check comes before Unlock sets IsUnlocked, so ShopManager hears about an
            // achievement that is complete but not yet stored as unlocked; after Unlock the
            // condition no longer holds.
            if (achievement.IsUnlocked == true && IsUnlocked == false)
            {
                SingletonMonoBehaviour<ShopManager>.Instance.UpdateNewUnlockedAchievementItem(this);
            }

            if (achievement.IsUnlocked == true)
            {
                Unlock();
            }
            else
            {
                var progRate = achievement.GetRatio();
                itemInfo.ShowAchievement(progRate);
            }
        }

        private void SetState()
        {
            var defaultUnlock = false;
            if (IsDefaultUnlock(mySkinInfo.UniqueKey) == true)
            {
                defaultUnlock = true;
            }

            // When no value is saved, only keys listed in DefaultUnlockSkinKeys start unlocked.
            IsUnlocked = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(MyKey, defaultUnlock);
        }

        public void Unlock()
        {
            // Repeat calls return here, so the save and the analytics event happen only once while
            // IsUnlocked stays true.
            if (IsUnlocked == true)
            {
                return;
            }

            IsUnlocked = true;
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(MyKey, true);
            // The event is sent with ShopManager.ShopEventKey, the lowercased shop type name and
            // the storage key.
            AnalyticsManager.Instance.SendEvent(ShopManager.ShopEventKey, MyShopType.ToString().ToLower(), MyKey);
            UpdateUnlockStyle();
        }

        private void UpdateUnlockStyle()
        {
            itemInfo.HideAll();
        }

        public void OnSelect()
        {
            choiseIcon.Show();
        }

        public void OnChange()
        {
            choiseIcon.Hide();
        }

        public void OnPointerClick(PointerEventData data)
        {
            // The scale pulse runs on every click, whether or not the item is unlocked.
            ChangeScale(Vector3.one * 1.1f, 0.1f);

            if (IsUnlocked == true)
            {
                SingletonMonoBehaviour<ShopManager>.Instance.OnSelectItem(this);
            }
            else
            {
                SingletonMonoBehaviour<ShopManager>.Instance.ShowDialog(this);
            }
        }

        private bool IsDefaultUnlock(string uniqueKey)
        {
            for (var i = 0; i < DefaultUnlockSkinKeys.Length; i++)
            {
                if (DefaultUnlockSkinKeys[i] == uniqueKey)
                {
                    return true;
                }
            }

            return false;
        }
    }
}

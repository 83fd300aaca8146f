/*
 * Singleton coordinating the child Shop components. Awake indexes them by shopType and starts with
 * Skin as the viewed shop; Start hides every shop except that one. Tab taps switch the visible
 * shop. Choosing a locked item stores it, computes CanPurchase at that moment and opens the
 * purchase dialog. OnTapPurchase then spends money through the viewed shop and unlocks the item,
 * or shows a warning. It also keeps the item last unlocked by an achievement for the notify panel,
 * and sums counts and purchasable checks across all shops.
 */
using System.Linq;
using System.Collections.Generic;
using HyperCasual.Analytics;
using UnityEngine;

namespace Dralavel.Skin
{
    public class ShopManager : SingletonMonoBehaviour<ShopManager>
    {
        [SerializeField]
        Dialog warningDialog;

        PurchaseDialog purchaseDialog;

        ShopType CurrentViewingShop;

        const string EventName = "purchased_item";
        const string ShopTypeParameterName = "shop_type";
        const string ItemName = "item_name";
        public static readonly EventKey<string, string> ShopEventKey = new EventKey<string, string>(EventName, ShopTypeParameterName, ItemName);

        Dictionary<ShopType, Shop> shopDict = new Dictionary<ShopType, Shop>();
        SkinItem currentSelectItem;

        public bool CanPurchase { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            SortEventOrder();
            CurrentViewingShop = ShopType.Skin;
            purchaseDialog = GetComponentInChildren<PurchaseDialog>();
        }

        void Start()
        {
            ShowShop();
        }

        public void ShowNewUnlockedItem()
        {
            if(NewUnlockedAchievementItem == null)
            {
                return;
            }

            PanelSwitcher.Instance.ShowEvent(PanelType.NewSkinNotify);
        }

        public SkinItem NewUnlockedAchievementItem { get; private set; }

        public void UpdateNewUnlockedAchievementItem(SkinItem target)
        {
            NewUnlockedAchievementItem = target;
        }

        void SortEventOrder()
        {
            List<Shop> shops = GetComponentsInChildren<Shop>().ToList();
            // If two shops share a shopType, the later one in this order overwrites the earlier in
            // shopDict.
            shops = shops.OrderBy(n => n.shopType).ToList();

            foreach (var shop in shops)
            {
                shopDict[shop.shopType] = shop;
            }
        }

        public void OnTapTab(int shopNum)
        {
            // Clamps to 0..2, so tab 5 becomes the ShopType with value 2. SwitchShop then ignores
            // a type that has no shop.
            shopNum = Mathf.Clamp(shopNum, 0, 2);

            SwitchShop((ShopType)shopNum);
        }

        public Shop GetShop(ShopType shopType)
        {
            // Unlike the HasShop-guarded methods, the indexer throws KeyNotFoundException for a
            // shop type that is not present.
            return shopDict[shopType];
        }

        public void ShowShop()
        {
            // Only hides the shops that are not being viewed; the viewed shop is not shown here.
            List<KeyValuePair<ShopType, Shop>> list = shopDict.Where(shop => shop.Value.shopType != CurrentViewingShop).ToList();
            list.ForEach((shop) => { shop.Value.Hide(); });
        }

        void ShowShop(ShopType sType)
        {
            if (!HasShop(sType)) return;

            shopDict[sType].Show();
            CurrentViewingShop = sType;
        }

        void HideShop(ShopType sType)
        {
            if (!HasShop(sType)) return;

            shopDict[sType].Hide();
        }

        void SwitchShop(ShopType toShopType)
        {
            if (toShopType == CurrentViewingShop)
            {
                return;
            }

            if (!HasShop(toShopType)) return;

            // Only the viewed shop is hidden, and only after HasShop has accepted the target, so a
            // missing target leaves the current shop visible.
            List<KeyValuePair<ShopType, Shop>> list = shopDict.Where(shop => shop.Value.shopType == CurrentViewingShop).ToList();
            list.ForEach((shop) => { shop.Value.Hide(); });

            ShowShop(toShopType);
        }

        bool HasShop(ShopType sType)
        {
            bool has = shopDict.ContainsKey(sType);
            if (!has)
                Debug.LogError("error. shop switcher hasn't " + sType + " shop.");
            return has;
        }

        public void OnSelectItem(SkinItem selectedItem)
        {
            shopDict[selectedItem.MyShopType].OnSelect(selectedItem.Order);
        }

        public void OnTapPurchase()
        {
            // CanPurchase was fixed when ShowDialog ran. The SpendMoney result is checked again at
            // the spend step, and both failures show the same warning.
            if(!CanPurchase)
            {
                warningDialog.Show("Not enough star.");
                purchaseDialog.Hide();
                return;
            }

            if (currentSelectItem == null)
            {
                purchaseDialog.Hide();
                return;
            }

            // The purchase goes to CurrentViewingShop, not to the item's MyShopType; the two match
            // when the dialog was opened from the visible shop.
            bool isPurchased = shopDict[CurrentViewingShop].Purchase(currentSelectItem);

            if (!isPurchased)
            {
                warningDialog.Show("Not enough star.");
                purchaseDialog.Hide();
                return;
            }

            shopDict[CurrentViewingShop].Purchased(currentSelectItem.Order);
            purchaseDialog.Hide();
        }

        public void ShowDialog(SkinItem selectedItem)
        {
            currentSelectItem = selectedItem;
            // Affordability is checked against the price before any spend, and an already unlocked
            // item is never purchasable.
            CanPurchase = MoneyManager.Instance.IsEnoughMoney(selectedItem.Price) && !selectedItem.IsUnlocked;
            purchaseDialog.Show(selectedItem);
        }

        public void OnTapCancel()
        {
            purchaseDialog.Hide();
        }

        public int GetTotalUnlockedAmount()
        {
            int amount = 0;

            foreach(var shop in shopDict)
            {
                amount += shop.Value.GetUnlockedAmount();
            }

            return amount;
        }

        public int GetTotalItemAmount()
        {
            int amount = 0;

            foreach (var shop in shopDict)
            {
                amount += shop.Value.GetMaxItemAmount();
            }

            return amount;
        }

        public Color GetColor(ShopType targetShopType, int order)
        {
            return shopDict[targetShopType].GetColor(order);
        }

        public bool HasPurchasableItem()
        {
            foreach (var shop in shopDict)
            {
                if (shop.Value.HasPurchasableItem()) return true;
            }

            return false;
        }
    }
}

/*
 * Item grid for one shop. Awake spawns a SkinItem for each ShopTable entry, sorted by Order, into
 * itemList. Choosing an unlocked item makes it current and calls UseItem, which subclasses
 * override. Choosing a locked item asks ShopManager to open the purchase dialog. Purchase only
 * spends money; Purchased then unlocks the item, refreshes the "unlocked/max" counter and selects
 * the item. The color, skin and texture lookups search the table by Order value, not by list
 * index.
 */
using System.Collections.Generic;
using System.Linq;
using HyperCasual.IOUtility;
using HyperCasual.Analytics;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel.Skin
{
    public class Shop : MonoBehaviour
    {
        public ShopType shopType;
        public TextParts collectedAmountText;

        [SerializeField]
        protected ShopTable shopTable;
        public SkinItem CurrentSelectItem { get; protected set; }

        private ShopTab shopTab;
        private List<SkinItem> itemList = new List<SkinItem>();
        private Spawner itemSapwner;

        [SerializeField]
        ImageParts background;

        public int MaxItemCount { get { return itemList.Count; } }

        void Awake()
        {
            itemSapwner = GetComponentInChildren<Spawner>(true);
            shopTab = GetComponentInChildren<ShopTab>();
            // A shop without a tab still works; Show and Hide then only toggle the background.
            if (shopTab != null) shopTab.Init(shopType);
            Init();
        }

        void Init()
        {
            PutItems();
        }

        private void Start()
        {
            UpdateUnlockedAmount();
        }

        void PutItems()
        {
            // OnSelect and Purchased index itemList with an item's Order. These match only when
            // the Order values run 0, 1, 2 and so on without gaps. OrderBy is stable, so equal
            // Orders keep their table order.
            List<SkinInfo> list = shopTable.skinList.OrderBy(item => item.Order).ToList();

            for (int i = 0, max = list.Count; i < max; i++)
            {
                var newSkinItem = itemSapwner.Spawn().GetComponent<SkinItem>();
                newSkinItem.Initialize(list[i], shopType);
                itemList.Add(newSkinItem);
            }
        }

        private void UpdateUnlockedAmount()
        {
            int curUnlocked = GetUnlockedAmount();
            int max = GetMaxItemAmount();
            collectedAmountText.UpdateText(curUnlocked + "/" + max);
        }

        public int GetUnlockedAmount()
        {
            // Counts every unlocked item, hidden or not, while GetMaxItemAmount leaves out entries
            // with IsHide.
            return itemList.Count(item => item.IsUnlocked);
        }

        public int GetMaxItemAmount()
        {
            return shopTable.skinList.Count(skin => !skin.IsHide);
        }

        public bool HasPurchasableItem()
        {
            // An item counts only if it is visible, coin-priced, still locked, has a price above 0
            // and the player can afford it.
            return itemList.Any(item => !item.IsHide&& item.MySkinItemType == SkinItemType.Coin && !item.IsUnlocked && 0 < item.Price && MoneyManager.Instance.IsEnoughMoney(item.Price));
        }

        public void OnSelect(int selectOrder)
        {
            if(!itemList[selectOrder].IsUnlocked)
            {
                ShopManager.Instance.ShowDialog(itemList[selectOrder]);
                return;
            }

            if (CurrentSelectItem != null)
            {
                // Choosing the current item again returns early, so UseItem is not run again.
                // Otherwise the previous item gets OnChange before the switch.
                if (CurrentSelectItem.Order == selectOrder)
                    return;

                CurrentSelectItem.OnChange();
            }

            CurrentSelectItem = itemList[selectOrder];
            CurrentSelectItem.OnSelect();

            UseItem();
        }

        public Color GetColor(int order)
        {
            // Clamped to 0..MaxItemCount, so -3 becomes 0. An Order missing from the table falls
            // back to white.
            order = Mathf.Clamp(order, 0, MaxItemCount);

            SkinInfo item = shopTable.skinList.Where(n => n.Order == order).FirstOrDefault();

            if (item == null) return Color.white;
            return item.MyColor;
        }

        public bool Purchase(SkinItem targetItem)
        {
            return MoneyManager.Instance.SpendMoney(targetItem.Price);
        }

        public void Purchased(int selectOrder)
        {
            itemList[selectOrder].Unlock();
            UpdateUnlockedAmount();
            OnSelect(selectOrder);
        }

        public virtual void UseItem()
        {
        }

        public GameObject GetSkinObj(int orderNumber)
        {
            SkinInfo item = shopTable.skinList.Where(n => n.Order == orderNumber).FirstOrDefault();
            if (item == null) return null;

            return item.MySkin;
        }

        public Texture2D GetTexture(int orderNumber)
        {
            SkinInfo item = shopTable.skinList.Where(n => n.Order == orderNumber).FirstOrDefault();
            if (item == null) return null;

            // The as cast yields null when the thumbnail's texture is not a Texture2D.
            return item.Thumbnail.texture as Texture2D;
        }

        public void Show()
        {
            background.Activate();
            if (shopTab != null) shopTab.Show();
        }

        public void Hide()
        {
            background.Deactivate();
            if (shopTab != null) shopTab.Hide();
        }
    }
}

/*
 * Tab header for one shop. Init labels it with the ShopType name. Show tints every child uGUIParts
 * white. Hide subtracts 0.2 from each channel, alpha included, leaving an alpha of 0.8. A click
 * pulses the scale and asks ShopManager to switch to this tab's shop by its enum value.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    public class ShopTab : ImageParts, IPointerClickHandler
    {
        ShopType myShopType;
        uGUIParts[] partsList;
        TextParts shopNameText;

        protected override void Awake()
        {
            base.Awake();
            partsList = GetComponentsInChildren<uGUIParts>();
            shopNameText = GetComponentInChildren<TextParts>();
        }

        public void Init(ShopType type)
        {
            myShopType = type;

            // Shop.Awake can call Init before this component's Awake has run, so the label is
            // looked up here if it is still missing.
            if (shopNameText == null)
            {
                shopNameText = GetComponentInChildren<TextParts>();
            }

            shopNameText.UpdateText(myShopType.ToString());
        }

        public override void Show()
        {
            foreach (var parts in partsList)
            {
                parts.ChangeColor(Color.white);
            }
        }

        public override void Hide()
        {
            foreach (var parts in partsList)
            {
                parts.ChangeColor(Color.white - new Color(0.2f, 0.2f, 0.2f, 0.2f));
            }
        }

        public void OnPointerClick(PointerEventData data)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.2f, 0.15f, null);
            ShopManager.Instance.OnTapTab((int)myShopType);
        }
    }
}

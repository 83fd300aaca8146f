/*
 * Turns a Unity UI Button into a purchase control for one in-app product. On Start it wires the
 * click to PurchaseManager.Purchase, derives its state with UpdateButton and then registers with
 * the manager, which from then on toggles it through EnableButton and refreshes it through
 * UpdateButton. Whether it can be clicked is the AND of two flags: one set from the current
 * ButtonState in SetState and one set by the manager. So a button is clickable only while
 * Unpurchased and while no purchase or restore is running. Once product info loads, the optional
 * labels show the store's localized title, description and price.
 */
using HyperCasual.Attributes;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Purchasing;
using UnityEngine.UI;

namespace HyperCasual.Store.Purchase
{
    [RequireComponent(typeof(Button))]
    public class PurchaseButton : MonoBehaviour, IPurchaseButton
    {
        /// <summary>
        /// Id looked up in the manager's catalog; it is serialized but hidden from the Inspector.
        /// An empty value sends the button to Error in UpdateButton.
        /// </summary>
        [SerializeField, HideInInspector]
        protected string unityProductId;
        public string UnityProductId => unityProductId;

        /// <summary>
        /// Written only through SetState; before the first call it holds Initializing, the enum's
        /// first value.
        /// </summary>
        [SerializeField, Disable]
        private ButtonState state;
        public ButtonState State => state;

        [Header("UI (Optional)")]
        [Tooltip("[Optional] Displays the localized title from the app store"), SerializeField]
        protected Text titleLabel;

        [Tooltip("[Optional] Displays the localized description from the app store"), SerializeField]
        protected Text descriptionLabel;

        [Tooltip("[Optional] Displays the localized price from the app store"), SerializeField]
        protected Text priceLabel;

        /// <summary>
        /// Event fired when the state of this button changes
        /// </summary>
        [Tooltip("Event fired after a failed purchase of this product"), SerializeField]
        public OnChangeButtonState onChangeButtonState = new OnChangeButtonState();

        /// <summary>
        ///  Event fired after a successful purchase of this product
        /// </summary>
        [Tooltip("Event fired after a successful purchase of this product"), SerializeField]
        public OnPurchaseCompletedEvent onPurchaseComplete = new OnPurchaseCompletedEvent();

        /// <summary>
        /// Event fired after a failed purchase of this product
        /// </summary>
        [Tooltip("Event fired after a failed purchase of this product"), SerializeField]
        public OnPurchaseFailedEvent onPurchaseFailed = new OnPurchaseFailedEvent();

        /// <summary>
        /// Set by SetState: true only for Unpurchased or any unlisted value. It starts false, so
        /// the button stays unclickable until a state is set.
        /// </summary>
        protected bool isAvailableByState;
        /// <summary>
        /// Set by the manager through EnableButton; the manager passes false while a purchase or
        /// restore request is running.
        /// </summary>
        protected bool isAvailableByManager = true;

        private Button _button;

        /// <summary>
        /// Caches the Button on first access; RequireComponent ensures the object has one.
        /// </summary>
        protected Button button
        {
            get
            {
                if (_button == null)
                {
                    _button = GetComponent<Button>();
                }
                return _button;
            }
        }

        private void Start()
        {
            button.onClick.AddListener(() =>
            {
                // Processing disables this button before the request; the manager also disables
                // every registered button until the adapter answers.
                SetState(ButtonState.Processing);

                SettingsObject<PurchaseManager>.Instance.Purchase(
                    unityProductId
                    , p =>
                    {
                        // Consumables can be bought again, so they return to Unpurchased, while
                        // other types stay Purchased. The manager's success wrapper has already
                        // re-enabled and refreshed all buttons before this runs, so this state
                        // overrides that refresh.
                        if (p.definition.type == ProductType.Consumable)
                        {
                            SetState(ButtonState.Unpurchased);
                        }
                        else
                        {
                            SetState(ButtonState.Purchased);
                        }

                        onPurchaseComplete.Invoke(p);
                    }
                    , (p, err) =>
                    {
                        // Whatever the Error value, the button goes back to Unpurchased so the
                        // purchase can be retried.
                        SetState(ButtonState.Unpurchased);

                        onPurchaseFailed.Invoke(p, err);
                    }
                );
            });

            // Runs before registration; AddButton then applies the manager's current enable flag
            // on top of the state set here.
            UpdateButton();

            SettingsObject<PurchaseManager>.Instance.AddButton(this);
        }

        private void OnDestroy()
        {
            // Unregisters so the manager stops calling into a destroyed component.
            SettingsObject<PurchaseManager>.Instance.RemoveButton(this);
        }

        /// <summary>
        /// Derives the state from the catalog and the saved purchases, then asks the store for
        /// localized info. Example: a NonConsumable already recorded becomes Purchased at once and
        /// stays so after the info loads. An unrecorded one shows Initializing, then Unpurchased
        /// when the load succeeds, or Error when it fails.
        /// </summary>
        public void UpdateButton()
        {
            if (string.IsNullOrEmpty(unityProductId))
            {
                Debug.LogError("UnityProductId is empty.");
                SetState(ButtonState.Error);
                return;
            }

            var item = SettingsObject<PurchaseManager>.Instance.GetProduct(UnityProductId);
            if (item == null)
            {
                Debug.LogErrorFormat("Catalog has no item with id: {0}", unityProductId);
                SetState(ButtonState.Error);
                return;
            }

            bool purchased = false;

            switch (item.type)
            {
                // Consumables are never recorded as owned, so purchased stays false for them.
                case ProductType.Consumable:
                    break;
                case ProductType.NonConsumable:
                    purchased = SettingsObject<PurchaseManager>.Instance.HasProduct(unityProductId);
                    break;
                case ProductType.Subscription:
                    purchased = SettingsObject<PurchaseManager>.Instance.HasProduct(unityProductId);
                    break;
            }

            if (purchased)
            {
                SetState(ButtonState.Purchased);
            }
            else
            {
                SetState(ButtonState.Initializing);
            }

            SettingsObject<PurchaseManager>.Instance.LoadProductInfo(
                unityProductId
                , (p) =>
                {
                    // An owned product keeps its Purchased state; only its labels are refreshed.
                    if (!purchased)
                    {
                        SetState(ButtonState.Unpurchased);
                    }

                    UpdateUI(p);
                }
                , (p, err) =>
                {
                    SetState(ButtonState.Error);
                }
            );
        }

        /// <summary>
        /// Called by the manager; the flag is combined with the state flag rather than replacing
        /// it.
        /// </summary>
        public void EnableButton(bool enable)
        {
            isAvailableByManager = enable;

            UpdateAvailable();
        }

        protected void SetState(ButtonState state)
        {
            // The flag and interactable are updated before listeners are told of the new state, so
            // handlers already see the button enabled or disabled.
            this.state = state;
            switch (state)
            {
                case ButtonState.Initializing:
                case ButtonState.Processing:
                case ButtonState.Purchased:
                case ButtonState.Error:
                    isAvailableByState = false;
                    break;
                case ButtonState.Unpurchased:
                default:
                    isAvailableByState = true;
                    break;
            }

            UpdateAvailable();

            onChangeButtonState.Invoke(state);
        }

        protected void UpdateAvailable()
        {
            button.interactable = isAvailableByState && isAvailableByManager;
        }

        protected void UpdateUI(Product product)
        {
            // Each label is optional; Unity's object truthiness skips labels that are unassigned
            // or destroyed.
            if (titleLabel)
            {
                titleLabel.text = product.metadata.localizedTitle;
            }

            if (descriptionLabel)
            {
                descriptionLabel.text = product.metadata.localizedDescription;
            }

            if (priceLabel)
            {
                priceLabel.text = product.metadata.localizedPriceString;
            }
        }

        /// <summary>
        /// Describes how observers are updated when an event takes place within the class
        /// </summary>
        [Serializable]
        public class OnPurchaseCompletedEvent : UnityEvent<Product> { }

        [Serializable]
        public class OnPurchaseFailedEvent : UnityEvent<Product, PurchaseManager.Error> { }

        [Serializable]
        public class OnChangeButtonState : UnityEvent<ButtonState> { }

        public enum ButtonState
        {
            Initializing,
            Unpurchased,
            Processing,
            Purchased,
            Error,
        }
    }
}

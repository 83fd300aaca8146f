/*
 * Wraps a Unity UI Button that starts a purchase restore through PurchaseManager. When
 * IsPlatformToRestore is false, Awake applies the configured ActionOnNonSupported and the button
 * never registers with the manager. Otherwise it registers and stays clickable only while the
 * platform supports restore, it is not restoring and the manager has not locked it.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.Store.Purchase
{
    [RequireComponent(typeof(Button))]
    public class RestoreButton : MonoBehaviour, IPurchaseButton
    {
        public enum ActionOnNonSupported
        {
            None,
            DisableButtonInteractive,
            DeactivateGameObject,
            DestroyGameObject,
        }

        [SerializeField]
        protected ActionOnNonSupported actionOnNonSupported = ActionOnNonSupported.DeactivateGameObject;

        /// <summary>
        /// Each flag can only block; UpdateAvailable ANDs all three.
        /// </summary>
        protected bool isAvailableBySupported;
        protected bool isAvailableByRestoring = true;
        protected bool isAvailableByManager = true;

        private Button _button;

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

        protected void Awake()
        {
            isAvailableBySupported = PurchaseManager.IsPlatformToRestore();
            if (isAvailableBySupported)
            {
                SettingsObject<PurchaseManager>.Instance.AddButton(this);
                // Applies the flags at once, including the manager's flag that AddButton has just
                // set.
                UpdateAvailable();
            }
            else
            {
                switch (actionOnNonSupported)
                {
                    case ActionOnNonSupported.DisableButtonInteractive:
                        button.interactable = false;
                        break;

                    case ActionOnNonSupported.DeactivateGameObject:
                        gameObject.SetActive(false);
                        break;

                    case ActionOnNonSupported.DestroyGameObject:
                        Destroy(gameObject);
                        break;
                }
            }
        }

        protected void Start()
        {
            button.onClick.AddListener(() =>
            {
                // The button locks itself before the request and unlocks on success and failure
                // alike, including the immediate NotSupported and NetworkUnavailable failures.
                isAvailableByRestoring = false;
                UpdateAvailable();

                SettingsObject<PurchaseManager>.Instance.RestorePurchases(
                    () =>
                    {
                        isAvailableByRestoring = true;
                        UpdateAvailable();
                    }
                    , (PurchaseManager.Error err) =>
                    {
                        isAvailableByRestoring = true;
                        UpdateAvailable();
                    });
            });
        }

        protected void OnDestroy()
        {
            // Matches Awake: only supported instances were registered.
            if (isAvailableBySupported)
            {
                SettingsObject<PurchaseManager>.Instance.RemoveButton(this);
            }
        }

        protected void UpdateAvailable()
        {
            button.interactable = isAvailableBySupported && isAvailableByRestoring && isAvailableByManager;
        }

        /// <summary>
        /// Restore has no product state, so the manager's refresh changes nothing here.
        /// </summary>
        public void UpdateButton()
        {
        }

        public void EnableButton(bool enable)
        {
            isAvailableByManager = enable;

            UpdateAvailable();
        }
    }
}

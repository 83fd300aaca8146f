/*
 * Central purchase service, reached through SettingsObject<PurchaseManager>.Instance. Init loads
 * the saved list of owned product ids and creates the Unity IAP adapter; the other members use the
 * data and adapter fields that Init sets. Registered buttons are disabled while a Purchase or
 * RestorePurchases request runs and re-enabled on either outcome. On success every button is also
 * refreshed before the caller's callback. Ownership is answered only from the saved list, which
 * grows through RegisterPurchasedProduct and shrinks through UpdateSubscriptionStatus, and each
 * change is written back to encrypted PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HyperCasual.IO;
using HyperCasual.Store.Purchase.Adapters;
using UnityEngine;
using UnityEngine.Purchasing;

namespace HyperCasual.Store.Purchase
{
    public class PurchaseManager : SettingsObject<PurchaseManager>, IInitializable, IPurchaseAdapter
    {
        /// <summary>
        /// Set only in Init; catalog, store info, purchase and restore calls forward to it.
        /// </summary>
        private IPurchaseAdapter adapter;

        /// <summary>
        /// These fields are excluded from Unity serialization, so they exist only at runtime.
        /// </summary>
        [NonSerialized]
        private List<IPurchaseButton> buttons = new List<IPurchaseButton>();
        [NonSerialized]
        private PurchaseData data;
        /// <summary>
        /// Last value pushed to the buttons, so a button registered later through AddButton matches
        /// the current lock.
        /// </summary>
        [NonSerialized]
        private bool isAvailableButton = true;

        private const string PurchaseDataKey = "PurchaseDataKey";

        bool IInitializable.IsInitialized => IsInitialized;

        public void Init()
        {
            // Repeated Init calls do nothing, so data is loaded and the adapter created once.
            if (IsInitialized) return;
            IsInitialized = true;

            LoadData();

            adapter = new UnityIapPurchaseAdapter();
        }

        public void AddButton(IPurchaseButton button)
        {
            // Duplicates are not added again, but the current enable flag is pushed on every call.
            if (!buttons.Contains(button))
            {
                buttons.Add(button);
            }

            button.EnableButton(isAvailableButton);
        }

        public bool RemoveButton(IPurchaseButton button)
        {
            return buttons.Remove(button);
        }

        private void UpdateAllButtons()
        {
            // Each button re-derives its own state; this runs after a successful purchase or
            // restore.
            foreach (var button in buttons)
            {
                button.UpdateButton();
            }
        }

        private void EnableAllButtons()
        {
            isAvailableButton = true;
            foreach (var button in buttons)
            {
                button.EnableButton(isAvailableButton);
            }
        }

        private void DisableAllButtons()
        {
            isAvailableButton = false;
            foreach (var button in buttons)
            {
                button.EnableButton(isAvailableButton);
            }
        }

        public enum Error
        {
            Processing,
            FailedToInitalize,
            InvalidItem,
            NetworkUnavailable,
            NotSupported,
            DeviceSettingsUnavailable,
            StoreError,
            UserCancelled,
            Unknown,
        }

        #region IPurchaseAdapter

        public ProductCatalogItem GetProduct(string unityProductId)
        {
            return adapter.GetProduct(unityProductId);
        }
        public Product GetProductInstance(string unityProductId)
        {
            return adapter.GetProductInstance(unityProductId);
        }

        /// <summary>
        /// 상품의 구매여부 반환
        /// </summary>
        public bool HasProduct(string unityProductId)
        {
            // Answers from the saved list only; consumables are never added to it.
            return data.PurchasedProducts.Contains(unityProductId);
        }

        /// <summary>
        /// 상품 id 설정 중 하나라도 구매한 것이 있는지 반환
        /// </summary>
        public bool HasAnyOfProduct(string[] unityProductIds)
        {
            // Null or empty ids are skipped; an empty array gives false.
            return unityProductIds.Any(id => !string.IsNullOrEmpty(id) && HasProduct(id));
        }

        /// <summary>
        /// 상품 정보 불러오기
        /// </summary>
        /// <param name="unityProductId"></param>
        /// <param name="onSuccess"></param>
        /// <param name="onFailure"></param>
        public void LoadProductInfo(string unityProductId, Action<Product> onSuccess, Action<Product, Error> onFailure)
        {
            if (onSuccess == null) throw new ArgumentNullException(nameof(onSuccess));
            if (onFailure == null) throw new ArgumentNullException(nameof(onFailure));

            adapter.LoadProductInfo(unityProductId, onSuccess, onFailure);
        }

        public void LoadProductsInfo(Action<Product[]> onSuccess, Action<Error> onFailure)
        {
            if (onSuccess == null) throw new ArgumentNullException(nameof(onSuccess));
            if (onFailure == null) throw new ArgumentNullException(nameof(onFailure));

            adapter.LoadProductsInfo(onSuccess, onFailure);
        }

        /// <summary>
        /// 상품 구매 요청
        /// </summary>
        /// <param name="unityProductId">UnityIAP 상품 id</param>
        /// <param name="onSuccess"></param>
        /// <param name="onFailure"></param>
        public void Purchase(string unityProductId, Action<Product> onSuccess, Action<Product, Error> onFailure)
        {
            if (onSuccess == null) throw new ArgumentNullException(nameof(onSuccess));
            if (onFailure == null) throw new ArgumentNullException(nameof(onFailure));

            // Locks every registered button until the adapter calls back.
            DisableAllButtons();

            // Both wrappers unlock the buttons first; on success the buttons are also refreshed
            // before onSuccess runs, so state changes made by the caller win.
            Action<Product> succ = p =>
            {
                EnableAllButtons();

                UpdateAllButtons();

                if (onSuccess != null) onSuccess(p);
            };

            Action<Product, Error> fail = (p, err) =>
            {
                EnableAllButtons();

                if (onFailure != null) onFailure(p, err);
            };

            adapter.Purchase(unityProductId, succ, fail);
        }

        public static bool IsPlatformToRestore()
        {
            // iPhone, macOS 에서만 가능
            return Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer;
        }

        /// <summary>
        /// 구매 복원
        /// </summary>
        /// <param name="onSuccess"></param>
        /// <param name="onFailure"></param>
        public void RestorePurchases(Action onSuccess, Action<Error> onFailure)
        {
            if (onSuccess == null) throw new ArgumentNullException(nameof(onSuccess));
            if (onFailure == null) throw new ArgumentNullException(nameof(onFailure));

            // Buttons are locked even when the request is rejected at once; both early exits
            // unlock them before calling onFailure.
            DisableAllButtons();

            if (!IsPlatformToRestore())
            {
                EnableAllButtons();
                onFailure(PurchaseManager.Error.NotSupported);
                return;
            }

            if (!ApplicationStatusDetector.HasNetworkConnection())
            {
                EnableAllButtons();
                onFailure(PurchaseManager.Error.NetworkUnavailable);
                return;
            }

            Action succ = () =>
            {
                EnableAllButtons();

                UpdateAllButtons();

                if (onSuccess != null) onSuccess();
            };

            Action<Error> fail = err =>
            {
                EnableAllButtons();

                if (onFailure != null) onFailure(err);
            };

            adapter.RestorePurchases(succ, fail);
        }

        /// <summary>
        /// 구독권 상태 업데이트
        /// 구매한 제품 중 구독권 목록 중 target 에 포함된 제품에서 구독권 상태 Update
        /// </summary>
        /// <param name="targets"> 구독권 목록 </param>
        public void UpdateSubscriptionStatus(string[] targets)
        {
            // Only the Unity IAP adapter can check validity here; with any other adapter the list
            // is left unchanged.
            if (!(adapter is UnityIapPurchaseAdapter))
            {
                return;
            }

            var targetSet = new HashSet<string>(targets);

            // Where keeps ids for which this returns true. Example: with targets {"sub"} and owned
            // {"noads","sub"}, "noads" is kept because it is not targeted. "sub" is dropped only
            // if its product instance exists and IsValidProduct rejects it; a missing instance
            // keeps it.
            System.Func<string, bool> removePredicate = p =>
            {
                if (!targetSet.Contains(p))
                {
                    return true;
                }
                var product = adapter.GetProductInstance(p);
                if (product == null)
                {
                    return true;
                }

                if (!(adapter as UnityIapPurchaseAdapter).IsValidProduct(product))
                {
                    UnityEngine.Debug.Log("PurchaseManager : RemoveProductId - " + p);
                    return false;
                }

                return true;
            };

            // The list is saved even when no id was removed.
            this.data.PurchasedProducts = this.data.PurchasedProducts.Where(removePredicate).ToList();
            this.SaveData();
        }

        #endregion

        #region Save

        [Serializable]
        private class PurchaseData
        {
            public List<string> PurchasedProducts = new List<string>();
        }

        private void LoadData()
        {
            // A null result falls back to an empty list, so data is set after this call.
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<PurchaseData>(PurchaseDataKey);
            if (data == null)
            {
                data = new PurchaseData();
            }
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(PurchaseDataKey, data);
        }

        /// <summary>
        /// 구매 정보 등록
        /// IPurchaseAdapter 사용시 구매한 상품의 정보를 반영해야 함
        /// </summary>
        /// <param name="product"></param>
        public void RegisterPurchasedProduct(Product product)
        {
            // Consumables are never stored, which is why HasProduct reports them as not owned.
            if (product.definition.type == ProductType.Consumable)
            {
                return;
            }

            var unityProductId = product.definition.id;
            // An id already recorded is ignored and nothing is saved.
            if (data.PurchasedProducts.Contains(unityProductId))
                return;

            data.PurchasedProducts.Add(unityProductId);

            SaveData();
        }

        /// <summary>
        /// iap 구매 관련 내용 초기화
        /// </summary>
        [ContextMenu("Reset PurchasedData")]
        public void ResetData()
        {
            // Deletes the stored key and replaces the in-memory list; registered buttons are not
            // refreshed here.
            IOUtility.PlayerPrefs.DeleteEncryptedKey(PurchaseDataKey);

            data = new PurchaseData();
        }

        #endregion
    }
}

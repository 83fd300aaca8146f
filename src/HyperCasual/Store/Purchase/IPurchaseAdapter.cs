using System;
using UnityEngine.Purchasing;

namespace HyperCasual.Store.Purchase
{
    /// <summary>
    /// A store that PurchaseManager forwards its product and purchase calls to.
    /// </summary>
    public interface IPurchaseAdapter
    {
        ProductCatalogItem GetProduct(string unityProductId);
        Product GetProductInstance(string unityProductId);
        void LoadProductInfo(string unityProductId, Action<Product> onSuccess, Action<Product, PurchaseManager.Error> onFailure);
        void LoadProductsInfo(Action<Product[]> onSuccess, Action<PurchaseManager.Error> onFailure);
        void Purchase(string unityProductId, Action<Product> onSuccess, Action<Product, PurchaseManager.Error> onFailure);
        void RestorePurchases(Action onSuccess, Action<PurchaseManager.Error> onFailure);
    }

    /// <summary>
    /// A button that PurchaseManager refreshes after purchases and locks while one is running.
    /// </summary>
    public interface IPurchaseButton
    {
        void UpdateButton();
        void EnableButton(bool enable);
    }
}

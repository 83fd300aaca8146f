/*
 * Connects the game's purchase layer to Unity IAP through two IPurchaseAdapter implementations:
 * one backed by the store and one that answers every call without a store. The store-backed
 * adapter starts initialization in its constructor. It queues the success and failure callbacks of
 * any load requested in the meantime and releases them from OnInitialized or OnInitializeFailed. A
 * purchase stores its callbacks and a busy flag, starts the store transaction, and waits for Unity
 * IAP to call ProcessPurchase or OnPurchaseFailed, each of which clears the flag and both
 * callbacks. The controller and extension provider are static, so all instances share one
 * initialized store.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.Purchasing.Extension;
using HyperCasual.Analytics;

namespace HyperCasual.Store.Purchase.Adapters
{
	/// <summary>
	/// In Unity3D, many in-app billing packages use UnityIAP to perform in-app billing.
	/// Because UnityIAP implements native code with adapters for each platform, HyperCasualPurchase also implements store API adapters for UnityIAP.
	/// </summary>
	/// <see cref="http://docs.unity3d.com/ja/current/Manual/UnityIAP.html"/>
	public class UnityIapPurchaseAdapter : IStoreListener , IPurchaseAdapter
	{
		/// <summary>
		/// Static, so once any instance has been initialized, IsInitialized returns true for every
		/// instance and initialization is not started again.
		/// </summary>
		private static IStoreController storeController;
		private static IExtensionProvider storeExtensionProvider;
		/// <summary>
		/// True from the start of UnityPurchasing.Initialize until either initialization callback
		/// runs; requests that arrive in that window are queued instead of starting a second
		/// initialization.
		/// </summary>
		private bool isInitializing = false;
		/// <summary>
		/// Callbacks of the single purchase in flight; set just before InitiatePurchase and set
		/// back to null by each path that ends a purchase.
		/// </summary>
		private Action<Product> onSuccessPurchase;
		private Action<Product, PurchaseManager.Error> onFailurePurchase;
		/// <summary>
		/// Blocks a second Purchase until the store reports on the first; cleared in
		/// ProcessPurchase and OnPurchaseFailed.
		/// </summary>
		private bool isPurchasing;
		/// <summary>
		/// Parallel queues of callers waiting on initialization; both are cleared together
		/// whichever way initialization ends, so each queued caller gets exactly one of its two
		/// callbacks.
		/// </summary>
		private List<Action> eventsOnSuccessInitialize = new List<Action>();
		private List<Action<PurchaseManager.Error>> eventsOnFailureInitialize = new List<Action<PurchaseManager.Error>>();

		/// <summary>
		/// <see cref="UnityIAP Manual:Adding_extensions"/>
		/// </summary>
		/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPAddingExtensions.html"/>
		private IAppleExtensions m_AppleExtensions;
		private ITransactionHistoryExtensions m_TransactionHistoryExtensions;
		private IGooglePlayStoreExtensions m_GooglePlayStoreExtensions;

		/// <summary>
		/// Maps a store-specific product ID to its introductory price JSON, filled in
		/// OnInitialized; IsValidProduct passes null to SubscriptionManager when an ID is absent.
		/// </summary>
		private Dictionary<string, string> introductory_info_dict;

		/// <summary>
		/// Create a new StoreAdaptor
		/// </summary>
		public UnityIapPurchaseAdapter()
		{
			// Starts initialization at construction with no-op callbacks; later requests either
			// join the queue or run immediately once the store is ready.
			InitializePurchasing(() => { }, _ => { });
		}

		/// <summary>
		/// Returns the supported store extension
		/// </summary>
		public static IExtensionProvider StoreExtensionProvider {
			get { return storeExtensionProvider; }
		}

		/// <summary>
		/// UnityIAP must be initialized before all processing.
		/// A feature of this class is that an initialization method call first will be called.
		/// </summary>
		/// <param name="onSuccess"></param>
		/// <param name="onFailure"></param>
		private void InitializePurchasing(Action onSuccess, Action<PurchaseManager.Error> onFailure)
		{
			// Initialized
			if (IsInitialized())
			{
				// When the store is already initialized, the callback runs synchronously, before
				// this method returns.
				onSuccess();
				return;
			}
			else if (isInitializing)
			{
				// Currently initializing
				eventsOnSuccessInitialize.Add(onSuccess);
				// Both callbacks are queued because the outcome is not known yet; only one of the
				// two lists will be run.
				eventsOnFailureInitialize.Add(onFailure);
				return;
			}

			// Set before Initialize so that a request made while the store is starting is queued
			// rather than initializing twice.
			isInitializing = true;
			eventsOnSuccessInitialize.Add(onSuccess);
			eventsOnFailureInitialize.Add(onFailure);

			StandardPurchasingModule module = StandardPurchasingModule.Instance();
			var builder = ConfigurationBuilder.Instance(module, new IPurchasingModule[] { });

			ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
			// Fills the builder from the default product catalog, so the store knows only the
			// products defined there.
			IAPConfigurationHelper.PopulateConfigurationBuilder(ref builder, catalog);

			// Asynchronous: Unity IAP later calls OnInitialized or OnInitializeFailed on this
			// instance, and those methods drain the queues filled above.
			UnityPurchasing.Initialize(this, builder);
		}

		private bool IsInitialized()
		{
			// Checks the shared static fields, not any per-instance state.
			return storeController != null && storeExtensionProvider != null;
		}

		/// <summary>
		/// <see cref="UnityIAP Manual:Using a Purchasing IAP service"/>
		/// </summary>
		/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPProcessingPurchases.html"/>
		/// <param name="unityProductId"></param>
		public ProductCatalogItem GetProduct(string unityProductId)
		{
			ProductCatalog catalog = ProductCatalog.LoadDefaultCatalog();
			// Reloads the catalog on every call and returns null when no item has this ID; it does
			// not need the store to be initialized.
			return catalog.allProducts.Where(product => product.id == unityProductId).FirstOrDefault();
		}

		/// <summary>
		/// <see cref="UnityIAP Manual:Using a Purchasing IAP service"/>
		/// </summary>
		/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPProcessingPurchases.html"/>
		/// <param name="unityProductId"></param>
		public Product GetProductInstance(string unityProductId)
		{
			// Unlike the Load methods, this does not wait for initialization and reads
			// storeController directly, so the caller must call it only after initialization has
			// finished.
			return storeController.products.WithID(unityProductId);
		}

		/// <summary>
		/// Retrieving Localized Product Information
		/// </summary>
		/// <param name="unityProductId"></param>
		/// <param name="onSuccess"></param>
		/// <param name="onFailure"></param>
		public void LoadProductInfo(string unityProductId, Action<Product> onSuccess, Action<Product, PurchaseManager.Error> onFailure)
		{
			// Waits for initialization. An unknown ID and a product the store marks unavailable
			// both report InvalidItem, and the product, which may be null, is passed along.
			InitializePurchasing(() =>
			{
				var product = storeController.products.WithID(unityProductId);
				if (product == null || !product.availableToPurchase)
				{
					onFailure(product, PurchaseManager.Error.InvalidItem);
				}
				else
				{
					onSuccess(product);
				}
			}, (error) => {
				// An initialization failure passes no product, only the error.
				onFailure(null, error);
			});
		}

		/// <summary>
		/// Retrieving Localized Product Information
		/// </summary>
		/// <param name="onSuccess"></param>
		/// <param name="onFailure"></param>
		public void LoadProductsInfo(Action<Product[]> onSuccess, Action<PurchaseManager.Error> onFailure)
		{
			InitializePurchasing(() =>
			{
				// Returns only available products; an empty array still counts as success.
				var products = storeController.products.all.Where(product => product != null && product.availableToPurchase).ToArray();
				onSuccess(products);
			}, (error) => {
				onFailure(error);
			});
		}

		/// <summary>
		/// <see cref="UnityIAP Manual:Using a Purchasing IAP service"/>
		/// </summary>
		/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPProcessingPurchases.html"/>
		/// <param name="unityProductId"></param>
		/// <param name="onSuccess"></param>
		/// <param name="onFailure"></param>
		public void Purchase(string unityProductId, Action<Product> onSuccess, Action<Product, PurchaseManager.Error> onFailure)
		{
			// Rejects an overlapping purchase without touching the stored callbacks of the
			// purchase already running.
			if (isPurchasing)
			{
				Debug.LogError("You must forbid users' input!");
				onFailure(null, PurchaseManager.Error.Processing);
				return;
			}

			// Any exception during the lookup or while starting the purchase, for example when
			// storeController has not been set, is reported as Unknown.
			try
			{
				var product = storeController.products.WithID(unityProductId);
				if (product == null || !product.availableToPurchase)
				{
					onFailure(product, PurchaseManager.Error.InvalidItem);
					return;
				}

				// The network is checked before the callbacks are stored, so this failure leaves
				// no purchase pending.
				if (!ApplicationStatusDetector.HasNetworkConnection())
				{
					onFailure(product, PurchaseManager.Error.NetworkUnavailable);
					return;
				}

				// The callbacks and the flag are set before InitiatePurchase because the store
				// reports back later through ProcessPurchase or OnPurchaseFailed.
				onSuccessPurchase = onSuccess;
				onFailurePurchase = onFailure;
				isPurchasing = true;

				if (Application.platform == RuntimePlatform.Android)
				{
					// On Android an empty payload string is passed; other platforms use the
					// overload without one.
					storeController.InitiatePurchase(product, "");
				}
				else
				{
					storeController.InitiatePurchase(product);
				}

			}
			catch (Exception)
			{
				// Clears the stored callbacks so that a later store event cannot reach this failed
				// request's callbacks.
				onSuccessPurchase = null;
				onFailurePurchase = null;
				onFailure(null, PurchaseManager.Error.Unknown);
			}
		}

		/// <summary>
		/// <see cref="UnityIAP Manual:Using a Purchasing IAP service"/>
		/// </summary>
		/// <see cref=" https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPRestoringTransactions.html"/>
		/// <param name="onSuccess"></param>
		/// <param name="onFailure"></param>
		public void RestorePurchases(Action onSuccess, Action<PurchaseManager.Error> onFailure)
		{
			// On platforms where PurchaseManager does not allow restoring, the call fails at once
			// with NotSupported.
			if (!PurchaseManager.IsPlatformToRestore())
			{
				onFailure(PurchaseManager.Error.NotSupported);
				return;
			}

			// Restored products come through ProcessPurchase before the result arrives.
			m_AppleExtensions.RestoreTransactions(result =>
			{
				// The result only reports whether restoring finished; the restored items arrive
				// through ProcessPurchase, which registers them even when no purchase callbacks
				// are stored.
				if (result)
					onSuccess();
				else
					onFailure(PurchaseManager.Error.StoreError);
			});
		}

		/// <summary>
		/// <see cref="IStoreListener.OnInitialized"/>
		/// </summary>
		/// <param name="controller"></param>
		/// <param name="extensions"></param>
		public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
		{
			// The flag is cleared and the controller stored before the queued callbacks run,
			// because those callbacks read storeController.
			isInitializing = false;
			storeController = controller;
			storeExtensionProvider = extensions;

			m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();
			m_GooglePlayStoreExtensions = extensions.GetExtension<IGooglePlayStoreExtensions>();
			// Cached before the product loop below, because IsValidProduct reads it.
			introductory_info_dict = m_AppleExtensions.GetIntroductoryPriceDictionary();

			foreach (var action in eventsOnSuccessInitialize)
			{
				action();
			}
			// The failure queue is cleared as well, so its callbacks are dropped once
			// initialization succeeds.
			eventsOnSuccessInitialize.Clear();
			eventsOnFailureInitialize.Clear();

			// Runs the check on every product for its log output; the returned values are not
			// used.
			foreach (var product in controller.products.all)
			{
				IsValidProduct(product);
			}
		}

		/// <summary>
		/// <see cref="UnityIAPManual:Introductory_prices"/>
		/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPSubscriptionIntroductoryPrices.html"/>
		/// </summary>
		/// <param name="item"></param>
		/// <returns></returns>
		public bool IsValidProduct(Product item)
		{
			// The checks run in order and the first one that fails returns false: unavailable, no
			// receipt, subscription type, then a receipt the subscription manager cannot read.
			// Only products that pass all of them reach SubscriptionManager.
			if (!item.availableToPurchase)
			{
				return false;
			}
			// Logs the product's metadata, transaction ID and receipt on one line, joined by " -
			// ".
			string productInfo = string.Join(" - ",
				new String[]{
					item.metadata.localizedTitle,
					item.metadata.localizedDescription,
					item.metadata.isoCurrencyCode,
					item.metadata.localizedPrice.ToString(),
					item.metadata.localizedPriceString,
					item.transactionID,
					item.receipt,
				});
			Debug.Log(productInfo);

			// Receipt. Represents encrypted, store-specific transaction data
			if (item.receipt == null)
			{
				Debug.Log("the product should have a valid receipt");
				return false;
			}

			if (item.definition.type == ProductType.Subscription)
			{
				Debug.Log("the product is not a subscription product");
				return false;
			}

			//This product is available for SubscriptionManager class
			if (!checkIfProductIsAvailableForSubscriptionManager(item.receipt))
			{
				Debug.Log("This product is not available for SubscriptionManager class, only products that are purchase by 1.19+ SDK can use this class.");
				return false;
			}

			// Looks the product up by its store-specific ID, not the catalog ID; a missing
			// dictionary or key gives null intro JSON.
			string intro_json = (introductory_info_dict == null || !introductory_info_dict.ContainsKey(item.definition.storeSpecificId)) ? null : introductory_info_dict[item.definition.storeSpecificId];
			SubscriptionManager subscriptionManager = new SubscriptionManager(item, intro_json);
			SubscriptionInfo subscriptionInfo = subscriptionManager.getSubscriptionInfo();

			// The subscriptionInfo contains all of the information about the subscription.
			// Find out more: https://docs.unity3d.com/Packages/com.unity.purchasing@2.1/manual/UnityIAPSubscriptionProducts.html
			Debug.Log("product id is: " + subscriptionInfo.getProductId());
			Debug.Log("purchase date is: " + subscriptionInfo.getPurchaseDate());
			Debug.Log("subscription next billing date is: " + subscriptionInfo.getExpireDate());
			Debug.Log("is subscribed? " + subscriptionInfo.isSubscribed().ToString());
			Debug.Log("is expired? " + subscriptionInfo.isExpired().ToString());
			Debug.Log("is cancelled? " + subscriptionInfo.isCancelled());
			Debug.Log("product is in free trial peroid? " + subscriptionInfo.isFreeTrial());
			Debug.Log("product is auto renewing? " + subscriptionInfo.isAutoRenewing());
			Debug.Log("subscription remaining valid time until next billing date is: " + subscriptionInfo.getRemainingTime());
			Debug.Log("is this product in introductory price period? " + subscriptionInfo.isIntroductoryPricePeriod());
			Debug.Log("the product introductory localized price is: " + subscriptionInfo.getIntroductoryPrice());
			Debug.Log("the product introductory price period is: " + subscriptionInfo.getIntroductoryPricePeriod());
			Debug.Log("the number of product introductory price period cycles is: " + subscriptionInfo.getIntroductoryPricePeriodCycles());

			// True only when isSubscribed reports Result.True; any other Result value gives false.
			return subscriptionInfo.isSubscribed() == Result.True ? true : false;
		}
		/// <summary>
		/// <see cref="UnityIAPManual:Introductory_prices"/>
		/// <see cref="https://docs.unity3d.com/jp/2018.4/Manual/UnityIAPSubscriptionIntroductoryPrices.html"/>
		/// </summary>
		/// <param name="receipt"></param>
		/// <returns></returns>
		private bool checkIfProductIsAvailableForSubscriptionManager(string receipt)
		{
			// The receipt is a JSON wrapper holding Store and Payload strings; if either key is
			// missing, the method returns false before reading anything.
			var receipt_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(receipt);
			if (!receipt_wrapper.ContainsKey("Store") || !receipt_wrapper.ContainsKey("Payload"))
			{
				Debug.Log("The product receipt does not contain enough information");
				return false;
			}

			var store = (string)receipt_wrapper["Store"];
			var payload = (string)receipt_wrapper["Payload"];
			if (payload == null)
			{
				return false;
			}
			// Any store other than the four named here returns false.
			switch (store)
			{
				case "GooglePlay":
					{
						// Google Play receipts are JSON nested three levels deep. Payload holds a
						// "json" string, that string holds a "developerPayload" string, and that
						// string holds the is_free_trial and has_introductory_price_trial keys.
						// All of them must be present for the method to return true.
						var payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(payload);
						if (!payload_wrapper.ContainsKey("json"))
						{
							Debug.Log("The product receipt does not contain enough information, the 'json' field is missing");
							return false;
						}
						var original_json_payload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode((string)payload_wrapper["json"]);
						if (original_json_payload_wrapper == null || !original_json_payload_wrapper.ContainsKey("developerPayload"))
						{
							Debug.Log("The product receipt does not contain enough information, the 'developerPayload' field is missing");
							return false;
						}
						var developerPayloadJSON = (string)original_json_payload_wrapper["developerPayload"];
						var developerPayload_wrapper = (Dictionary<string, object>)MiniJson.JsonDecode(developerPayloadJSON);
						if (developerPayload_wrapper == null || !developerPayload_wrapper.ContainsKey("is_free_trial") || !developerPayload_wrapper.ContainsKey("has_introductory_price_trial"))
						{
							Debug.Log("The product receipt does not contain enough information, the product is not purchased using 1.19 or later");
							return false;
						}
						return true;
					}

				// These stores are accepted without inspecting the payload.
				case "AppleAppStore":
				case "AmazonApps":
				case "MacAppStore":
					return true;
				default:
					return false;
			}
		}

		/// <summary>
		/// <see cref="IStoreListener.OnInitializeFailed"/>
		/// </summary>
		/// <param name="error"></param>
		public void OnInitializeFailed(InitializationFailureReason error)
		{
			// Every queued failure callback gets FailedToInitalize whatever reason was reported.
			// The queues are then emptied and both flags are false, so the next request starts
			// initialization again.
			isInitializing = false;
			foreach (var action in eventsOnFailureInitialize)
			{
				action(PurchaseManager.Error.FailedToInitalize);
			}
			eventsOnSuccessInitialize.Clear();
			eventsOnFailureInitialize.Clear();
		}

		/// <summary>
		/// <see cref="IStoreListener.ProcessPurchase"/>
		/// </summary>
		/// <param name="args"></param>
		public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
		{
			// Cleared first so that every path out of this method leaves no purchase marked busy,
			// including restores and deliveries that arrive with no purchase in flight.
			isPurchasing = false;

			Product product = args.purchasedProduct;
			switch (product.definition.id)
			{
				// A product with no ID is refused with InvalidItem and left Pending, so the store
				// does not finish the transaction.
				case null:
					if (onFailurePurchase != null)
					{
						onFailurePurchase(null, PurchaseManager.Error.InvalidItem);
					}
					onSuccessPurchase = null;
					onFailurePurchase = null;
					return PurchaseProcessingResult.Pending;
			}

			try
			{
				// Registration and analytics run before the success callback. If any of them
				// throws, the catch reports Unknown and returns Pending, so the transaction stays
				// unfinished.
				SettingsObject<PurchaseManager>.Instance.RegisterPurchasedProduct(product);
				AnalyticsManager.Instance.LogPayment(product);
				if (onSuccessPurchase != null)
				{
					onSuccessPurchase(product);
				}
				onSuccessPurchase = null;
				onFailurePurchase = null;
				// Complete tells Unity IAP that the purchase has been handled and the transaction
				// can be finished.
				return PurchaseProcessingResult.Complete;
			}
			catch (Exception)
			{
				if (onFailurePurchase != null)
				{
					onFailurePurchase(product, PurchaseManager.Error.Unknown);
				}
				onSuccessPurchase = null;
				onFailurePurchase = null;
				return PurchaseProcessingResult.Pending;
			}
		}

		/// <summary>
		/// <see cref="IStoreListener.OnPurchaseFailed"/>
		/// </summary>
		/// <param name="product"></param>
		/// <param name="failureReason"></param>
		public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
		{
			// Maps Unity IAP failure reasons to PurchaseManager errors; for example, UserCancelled
			// stays UserCancelled and PaymentDeclined becomes StoreError.
			isPurchasing = false;
			if (onFailurePurchase != null)
			{
				switch (failureReason)
				{
					case PurchaseFailureReason.ProductUnavailable:
						onFailurePurchase(product, PurchaseManager.Error.InvalidItem);
						break;
					case PurchaseFailureReason.UserCancelled:
						onFailurePurchase(product, PurchaseManager.Error.UserCancelled);
						break;
					case PurchaseFailureReason.PurchasingUnavailable:
						onFailurePurchase(product, PurchaseManager.Error.DeviceSettingsUnavailable);
						break;
					case PurchaseFailureReason.PaymentDeclined:
					case PurchaseFailureReason.ExistingPurchasePending:
					case PurchaseFailureReason.DuplicateTransaction:
					case PurchaseFailureReason.SignatureInvalid:
						onFailurePurchase(product, PurchaseManager.Error.StoreError);
						break;
					case PurchaseFailureReason.Unknown:
					default:
						onFailurePurchase(product, PurchaseManager.Error.Unknown);
						break;
				}
			}

			// The callbacks are cleared even when none were stored, which ends the purchase either
			// way.
			onSuccessPurchase = null;
			onFailurePurchase = null;
		}
	}

	/// <summary>
	/// An adapter that never contacts a store: lookups return null, loads succeed with null, and
	/// purchase and restore fail with DeviceSettingsUnavailable.
	/// </summary>
	public class DummyPurchaseAdapter : IPurchaseAdapter
	{
		public DummyPurchaseAdapter ()
		{
		}

		public ProductCatalogItem GetProduct(string unityProductId)
		{
			return null;
		}

		public Product GetProductInstance(string unityProductId)
		{
			return null;
		}
		
		public void LoadProductInfo(string unityProductId, Action<Product> onSuccess, Action<Product, PurchaseManager.Error> onFailure)
		{
			// Reports success with a null product, so callers must handle null even on success.
			onSuccess(null);
		}

		public void LoadProductsInfo(Action<Product[]> onSuccess, Action<PurchaseManager.Error> onFailure)
		{
			onSuccess(null);
		}

		public void Purchase(string unityProductId, Action<Product> onSuccess, Action<Product, PurchaseManager.Error> onFailure)
		{
			onFailure(null, PurchaseManager.Error.DeviceSettingsUnavailable);
		}

		public void RestorePurchases(Action onSuccess, Action<PurchaseManager.Error> onFailure)
		{
			onFailure(PurchaseManager.Error.DeviceSettingsUnavailable);
		}
	}
}

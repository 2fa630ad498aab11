/*
 * Buys consumable products through Unity IAP and reports them to the game server. Initialize
 * registers the given ids and starts the store with this object as listener, and OnInitialized
 * keeps the controller and extensions in static fields that IsInitialized checks. Until that
 * callback arrives, BuyProductID and RestoreMua only log. BuyProductID records the requested id
 * and start time. ProcessPurchase matches the delivered product against that id, forwards the
 * receipt and shows a result message.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;

namespace CompleteProject
{
	public class MuaHang : MonoBehaviour, IStoreListener
	{
		public static MuaHang instance;

		public static string itemTest1 = "com.syvazo.dalbetro.itemtest1";
		static string kProductNameAppleSubscription = "com.unity3d.subscription.new";
		static string kProductNameGooglePlaySubscription = "com.unity3d.subscription.original";
		/// <summary>
		/// Static, so these are shared by every instance. They are set only in OnInitialized, and
		/// IsInitialized needs both of them.
		/// </summary>
		private static IStoreController m_StoreController;          // The Unity Purchasing system.
		private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

		/// <summary>
		/// Holds only one pending request: each BuyProductID call overwrites it, and
		/// ProcessPurchase compares delivered products against it.
		/// </summary>
		private string currentId;
		/// <summary>
		/// Realtime seconds when the purchase began. For example, a purchase started at 12.5 and
		/// processed at 20.0 reports 7.5 in ProcessPurchase.
		/// </summary>
		private float timeBuy;
		private  bool isMua = false;

		void Start ()
		{
            instance = this;
		}

		public void Initialize (List<string> listId)
		{
			// Once the store is ready, later calls do nothing, so ids passed then are never
			// registered.
			if (IsInitialized ()) {
				return;
			}

			var builder = ConfigurationBuilder.Instance (StandardPurchasingModule.Instance ());
            for (int i = 0; i < listId.Count; i++)
            {
                // Every id is registered as Consumable, whatever the product actually is.
                builder.AddProduct(listId[i], ProductType.Consumable);
            }

			// Asynchronous: the outcome arrives later in OnInitialized or OnInitializeFailed.
			UnityPurchasing.Initialize (this, builder);
		}

		private bool IsInitialized ()
		{
			return m_StoreController != null && m_StoreExtensionProvider != null;
		}

		public void BuyProductID (string productId)
		{
            // Recorded before the initialization check, so even an attempt that fails here
            // replaces the pending id.
            currentId = productId;
            timeBuy = Time.realtimeSinceStartup;
			if (IsInitialized ()) {
				Product product = m_StoreController.products.WithID (currentId);
				// WithID yields null for an id that was not registered in Initialize.
				if (product != null && product.availableToPurchase) {
					Debug.LogError (string.Format ("ProductID: '{0}'", product.definition.id));
					m_StoreController.InitiatePurchase (product);
				} else {
					Debug.LogError ("ProductID: FAIL.");
				}
			} else {
				Debug.LogError ("ProductID FAIL. Not initialized.");
			}
		}

		public void RestoreMua ()
		{
			if (!IsInitialized ()) {
				Debug.LogError ("Restore FAIL. Not initialized.");
				return;
			}

			// Restoring is attempted only on Apple platforms; the callback just logs the result.
			if (Application.platform == RuntimePlatform.IPhonePlayer ||
				Application.platform == RuntimePlatform.OSXPlayer) {
				Debug.LogError ("Restore started ...");

				var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions> ();
				apple.RestoreTransactions ((bool result) => {
					Debug.LogError ("Restore continuing: " + result);
				});
			} else {
				Debug.LogError ("Restore FAIL. Not supported on this platform. Current = " + Application.platform);
			}
		}

		#region iStore

		public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
		{
			m_StoreController = controller;
			m_StoreExtensionProvider = extensions;
		}

		public void OnInitializeFailed (InitializationFailureReason error)
		{
			Debug.LogError ("OnInitializeFailed InitializationFailureReason:" + error);
		}

        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
        {
            PopupAndLoadingScript.instance.HideLoading();
            // Ordinal, case-sensitive match. If no BuyProductID call set currentId, or it names
            // another product, the not-found branch runs and no receipt is sent.
            if (string.Equals(args.purchasedProduct.definition.id, currentId, System.StringComparison.Ordinal))
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow("Mua thành công vật phẩm " + args.purchasedProduct.definition.id);
                var recepit = args.purchasedProduct.receipt;
                var jsonObj = new JObject();
                jsonObj["evt"] = "iap_ios";
                jsonObj["receipt_encoded64"] = recepit;
                GameControl.instance.cubeia.sendService(jsonObj);
                // Passes the seconds elapsed since BuyProductID.
                SocketIOController.instance.OnPayMentSuccessEvent(Time.realtimeSinceStartup - timeBuy, "iap", 1);
            }
            else
            {
                PopupAndLoadingScript.instance.messageSytem.OnShow("Không tìm thấy vật phẩm " + args.purchasedProduct.definition.id);
            }

            // Complete is returned in both branches, so the store treats even an unmatched
            // purchase as finished and will not deliver it again.
            return PurchaseProcessingResult.Complete;
        }

		public void OnPurchaseFailed (Product product, PurchaseFailureReason failureReason)
		{
			PopupAndLoadingScript.instance.messageSytem.OnShow("Mua vật phẩm không thành công!");
            PopupAndLoadingScript.instance.HideLoading();
		}
		#endregion

	}
}

/*
 * Connects the game to Unity IAP. IAPManager components forward Buy calls to one shared store
 * listener, which registers three consumable products, starts the purchase flow and credits
 * sekaijunoha through GlobalData when a purchase completes. Initialization is asynchronous, so the
 * controller exists only after OnInitialized has run. isBusy lets only one purchase run at a time
 * and is cleared by either the success callback or the failure callback.
 */
using UnityEngine;
using System.Collections.Generic;

namespace nordevan.dev.hero50
{
    using UnityEngine.Purchasing;

    #region IAPManager
    public class IAPManager : MonoBehaviour
    {

        /// <summary>
        /// Static, so it outlives any single IAPManager and any scene. Only the first Awake creates
        /// and initializes it, and later ones reuse it.
        /// </summary>
        private static UnityIAPStoreListener m_Singleton;
        public void Awake()
        {
            if (m_Singleton == null)
            {
                Debug.Log("Create UnityIAPStoreListener");
                //インスタンスを作成
                m_Singleton = new UnityIAPStoreListener();
                //初期化
                m_Singleton.InitializeIAP();
            }
            else
            {
                Debug.Log("Already Exist UnityIAPStoreListener");
            }
        }

        /// <summary>
        /// Does nothing if no listener exists yet, for example when called before any Awake.
        /// </summary>
        public void Buy(string itemId)
        {
            if (m_Singleton != null)
            {
                m_Singleton.Purchase(itemId);
            }
        }

    }
    #endregion

    public class UnityIAPStoreListener : IStoreListener
    {
        // Unity IAPの管理者
        private IStoreController m_Controller;

        // Appleプラットフォームの拡張機能
        private IAppleExtensions m_AppleExtensions;

        private int m_SelectedItemIndex = -1;

        /// <summary>
        /// Set when a purchase starts and cleared only in ProcessPurchase or OnPurchaseFailed.
        /// While it is set, Purchase calls are ignored.
        /// </summary>
        private bool isBusy = false;

        private static Dictionary<string, int> bm;

        // 初期化完了時のコールバック
        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            // m_Controller stays null until this callback runs, and Purchase uses it without a
            // check, so purchases must wait until initialization finishes.
            m_Controller = controller;
            m_AppleExtensions = extensions.GetExtension<IAppleExtensions>();

            Debug.Log("Available items:");
            // Logs only the products the store reports as purchasable.
            foreach (var item in controller.products.all)
            {
                if (item.availableToPurchase)
                {
                    Debug.Log(string.Join(" - ",
                        new[]
                        {
                            item.metadata.localizedTitle,
                            item.metadata.localizedDescription,
                            item.metadata.isoCurrencyCode,
                            item.metadata.localizedPrice.ToString(),
                            item.metadata.localizedPriceString,
                        }));
                }
            }
        }

        // アイテムの購入処理(ここから購入処理開始)
        public void Purchase(string itemId)
        {
            // Repeat taps while a purchase is in progress are dropped, not queued.
            if (!isBusy)
            {
                isBusy = true;
                m_Controller.InitiatePurchase(m_Controller.products.WithID(itemId));
            }
        }

        // 購入に成功した場合
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
            Debug.Log("Receipt: " + e.purchasedProduct.receipt);
            // Each product ID maps to a fixed amount: item1 gives 3, item2 gives 10 and item3
            // gives 30. An unknown ID adds nothing but is still reported as complete.
            switch (e.purchasedProduct.definition.id)
            {
                case "nordevan.dev.hero50percent.item1":
                    GlobalData.AddSekaijunoha(3);
                    break;
                case "nordevan.dev.hero50percent.item2":
                    GlobalData.AddSekaijunoha(10);
                    break;
                case "nordevan.dev.hero50percent.item3":
                    GlobalData.AddSekaijunoha(30);
                    break;
            }
            isBusy = false;
            // Complete tells Unity IAP that the consumable has been delivered, so it is not passed
            // to ProcessPurchase again.
            return PurchaseProcessingResult.Complete;
        }

        // 購入に失敗した場合
        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            Debug.Log("Purchase failed: " + item.definition.id);
            Debug.Log(r);
            // Clearing the flag here lets the player try again after a cancel or an error.
            isBusy = false;
        }

        // IAPの初期化に失敗した場合
        public void OnInitializeFailed(InitializationFailureReason error)
        {
            // 理由はここで確認します
            Debug.Log("Billing failed to initialize!");
            // Reasons not listed here produce only the generic log line above.
            switch (error)
            {
                case InitializationFailureReason.AppNotKnown:
                    Debug.LogError("Is your App correctly uploaded on the relevant publisher console?");
                    break;
                case InitializationFailureReason.PurchasingUnavailable:
                    Debug.Log("Billing disabled!");
                    break;
                case InitializationFailureReason.NoProductsAvailable:
                    Debug.Log("No products available for purchase!");
                    break;
            }
        }

        // 初期化処置
        public void InitializeIAP()
        {
            // The Initialize call at the end reports its outcome through OnInitialized or
            // OnInitializeFailed, not through a return value.
            Debug.Log("Initializing Unity IAP - should be called once");
            // テスト用フラグ
            bool useFakeStore = true;

            var module = StandardPurchasingModule.Instance();
            module.useMockBillingSystem = useFakeStore;

            // 全てのプラットフォームをサポートします
            var builder = ConfigurationBuilder.Instance(module);

            // Androidで実装する場合です
            builder.Configure<IGooglePlayConfiguration>().SetPublicKey("YOUR_GOOGLE_PLAY_PUBLIC_KEY");

            // Android用　購入するトークンを指定
            builder.AddProduct("nordevan.dev.hero50percent.item1", ProductType.Consumable, new IDs
        {
            { "nordevan.dev.hero50percent.item1", GooglePlay.Name },

        });
            // Every product is a consumable and uses its own ID as its Google Play ID, and these
            // IDs match the cases in ProcessPurchase.
            builder.AddProduct("nordevan.dev.hero50percent.item2", ProductType.Consumable, new IDs
        {
            { "nordevan.dev.hero50percent.item2", GooglePlay.Name },

        });
            builder.AddProduct("nordevan.dev.hero50percent.item3", ProductType.Consumable, new IDs
        {
            { "nordevan.dev.hero50percent.item3", GooglePlay.Name },

        });

            // Unity IAPを初期化します
            UnityPurchasing.Initialize(this, builder);
        }

        // リストア時のコールバック
        void OnTransactionsRestored(bool success)
        {
            Debug.Log("Transactions restored.");
        }

        void OnDeferred(Product item)
        {
            Debug.Log("Purchase deferred: " + item.definition.id);
        }
    }
}

// Stand-in for OpenIAB (OnePF in-app billing, no store here): answers unpaid; only a test's SucceedNextPurchase() lets one purchase succeed.
using System;
using System.Collections.Generic;
using UnityEngine;

// Only the tests may make a purchase succeed: no start, setting or command of the player reaches it.
[assembly: System.Runtime.CompilerServices.InternalsVisibleTo("Tests")]

namespace OnePF
{
    public static class OpenIAB_Android
    {
        public const string STORE_GOOGLE = "com.google.play", STORE_AMAZON = "com.amazon.apps", STORE_SAMSUNG = "com.samsung.apps",
            STORE_SKUBIT = "com.skubit.android", STORE_SKUBIT_TEST = "net.skubit.android", STORE_YANDEX = "com.yandex.store",
            STORE_APPLAND = "Appland", STORE_SLIDEME = "SlideME", STORE_APTOIDE = "cm.aptoide.pt";
    }

    public static class OpenIAB_iOS { public const string STORE = "appstore"; }

    public enum SearchStrategy { INSTALLER_THEN_BEST_FIT }
    public enum OptionsVerifyMode { VERIFY_EVERYTHING }

    public class Options
    {
        public string[] prefferedStoreNames = new string[0], availableStoreNames = new string[0];
        public SearchStrategy storeSearchStrategy;
        public bool checkInventory;
        public int checkInventoryTimeoutMs, discoveryTimeoutMs;
        public OptionsVerifyMode verifyMode;
        public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
    }

    public class SkuDetails { public string Sku, Price; }

    public class Purchase { public string Sku, DeveloperPayload; public int PurchaseState; }

    public class Inventory
    {
        public List<SkuDetails> GetAllAvailableSkus() { return new List<SkuDetails>(); }
        public Purchase GetPurchase(string sku) { return null; }
    }

    public static class OpenIABEventManager
    {
        public static event Action billingSupportedEvent;
        public static event Action<string> billingNotSupportedEvent, queryInventoryFailedEvent, consumePurchaseFailedEvent;
        public static event Action<Inventory> queryInventorySucceededEvent;
        public static event Action<Purchase> purchaseSucceededEvent, consumePurchaseSucceededEvent;
        public static event Action<int, string> purchaseFailedEvent;

        internal static void Clear()
        {
            billingSupportedEvent = null; billingNotSupportedEvent = queryInventoryFailedEvent = consumePurchaseFailedEvent = null;
            queryInventorySucceededEvent = null; purchaseSucceededEvent = consumePurchaseSucceededEvent = null; purchaseFailedEvent = null;
        }
        internal static void BillingNotSupported(string m) { billingNotSupportedEvent?.Invoke(m); }
        internal static void QueryFailed(string m) { queryInventoryFailedEvent?.Invoke(m); }
        internal static void PurchaseSucceeded(Purchase p) { purchaseSucceededEvent?.Invoke(p); }
        internal static void PurchaseFailed(int code, string m) { purchaseFailedEvent?.Invoke(code, m); }
        internal static void ConsumeSucceeded(Purchase p) { consumePurchaseSucceededEvent?.Invoke(p); }
    }

    public static class OpenIAB
    {
        /// <summary>
        /// 3 matches Google Play's BILLING_UNAVAILABLE response code.
        /// </summary>
        public const int BillingUnavailable = 3;
        public const string NoStore = "Billing is not available: there is no store here";
        public static readonly Dictionary<string, string> SkuMap = new Dictionary<string, string>();
        static bool _succeedNext;

        static OpenIAB() { Engine.Resetting += () => { SkuMap.Clear(); _succeedNext = false; OpenIABEventManager.Clear(); }; }

        // For tests only: the next purchaseProduct/purchaseSubscription succeeds (state 0, its own payload), then unpaid again.
        internal static void SucceedNextPurchase() { _succeedNext = true; }

        public static void mapSku(string sku, string storeName, string storeSku) { SkuMap[storeName + "/" + sku] = storeSku; }
        /// <summary>
        /// init always raises billingNotSupportedEvent, and does so inside the call, whereas
        /// OpenIAB probes the stores and answers later with billingSupportedEvent or the failure.
        /// </summary>
        public static void init(Options options) { OpenIABEventManager.BillingNotSupported(NoStore); }
        public static void queryInventory(string[] skus) { OpenIABEventManager.QueryFailed(NoStore); }
        public static void purchaseProduct(string sku, string developerPayload = "") { Buy(sku, developerPayload); }
        public static void purchaseSubscription(string sku, string developerPayload = "") { Buy(sku, developerPayload); }
        /// <summary>
        /// consumeProduct succeeds at once for any purchase without asking a store, and since
        /// queryInventory always fails, queryInventorySucceededEvent is never raised.
        /// </summary>
        public static void consumeProduct(Purchase purchase) { OpenIABEventManager.ConsumeSucceeded(purchase); }

        static void Buy(string sku, string payload)
        {
            if (!_succeedNext) { OpenIABEventManager.PurchaseFailed(BillingUnavailable, NoStore); return; }
            _succeedNext = false;
            OpenIABEventManager.PurchaseSucceeded(new Purchase { Sku = sku, DeveloperPayload = payload, PurchaseState = 0 });
        }
    }
}

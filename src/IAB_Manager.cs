/*
 * Wraps OpenIAB in-app billing for the game's packs. Start maps each pack's per-store SKUs and
 * initialises OpenIAB with the stores that have a public key. The billing-supported event then
 * queries inventory for all pack ids; the result fills in prices and owned purchases, which are
 * then consumed. PurchaseItem sends a fresh developer payload, and OnPurchaseComplete grants
 * money, unlimited fuel or ad removal only when the returned payload matches it, then consumes
 * auto-consume packs and logs to analytics.
 */
using OnePF;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;

[System.Serializable]
public class Pack
{
	/// <summary>
	/// Generic product id, used for mapSku, inventory queries and purchase lookup; the ids
	/// unlimitedfuel and removeadverts select special grants.
	/// </summary>
	public string Id;
	public int Money;
	public string Price;
	/// <summary>
	/// AutoConsume packs are consumed right after a granted purchase; other types keep their
	/// purchase until ConsumeItem runs.
	/// </summary>
	public IAB_Manager.ConsumeTypes type = IAB_Manager.ConsumeTypes.AutoConsume;

    public Pack(string id, int money, string price)
    {
	    Id = id;
	    Money = money;
	    Price = price;
    }
    /// <summary>
    /// Optional store-specific SKUs mapped to Id at Start; entries whose store has no OpenIAB name
    /// are skipped.
    /// </summary>
    public List<IABItemStoreInfo> storeSKUs = new List<IABItemStoreInfo>();

    /// <summary>
    /// Owned purchase from the latest inventory load or grant, cleared once consumption is
    /// requested.
    /// </summary>
    public OnePF.Purchase purchase { get; set; }
    public bool IsMoneyPack
    {
	    get
	    {
		    // Any positive Money makes this a money pack, and OnPurchaseComplete checks this
		    // before the fuel and ads ids.
		    return Money > 0;
	    }
    }

    public bool IsUnlimitedFuel {
	    get
	    {
		    return Id.Equals("unlimitedfuel");
	    }
    }

    public bool IsRemoveAds
    {
	    get
	    {
		    return Id.Equals("removeadverts");
	    }
    }

    public bool isProductId(string inProductId)
    {
	    return inProductId == Id;
    }

    public void UpdatePrice(string price)
    {
	    this.Price = price;
    }
}

[System.Serializable]
public class IABStoreConfig
{
	public IAB_Manager.IABStores store;
	public string publicKey;
}

[System.Serializable]
public class IABItemStoreInfo
{
	public IAB_Manager.IABStores store;
	public string sku;
}

public class IAB_Manager : MonoBehaviour
{
    public enum ConsumeTypes
    {
        AutoConsume,
        ManualConsume,
        Subscription
    }

    public enum IABStores
    {
        Google,
        Amazon,
        Samsung,
        Nokia,
        Skubit,
        Skubit_Test,
        Yandex,
        Appland,
        SlideME,
        Aptoide,
        iOS_AppStore
    }

    public static IAB_Manager Instance;
    public LogType minLogLevel = LogType.Log;
    public List<IABStoreConfig> storeConfigs = new List<IABStoreConfig>();
    public List<Pack> itemList = new List<Pack>();

    public bool billingSupported { get; private set; }
    /// <summary>
    /// Private flag read by OnItemDataFailed; while it is false, a failed inventory query leaves
    /// itemDataReady unset.
    /// </summary>
    private bool isCachedDataReady = false;
    /// <summary>
    /// Set once inventory data has arrived; ConsumeItem does nothing until then.
    /// </summary>
    private bool itemDataReady = false;
    /// <summary>
    /// Payload of the purchase in flight. It is emptied after every purchase result, so only one
    /// purchase can be matched at a time, and a second PurchaseItem call replaces the first one's
    /// payload.
    /// </summary>
    private string activeDeveloperPayload = "";

    public static System.Action OnIABInventoryReady;
    public static System.Action OnIABInventoryFailed;
    public static System.Action<Pack> OnIABPurchaseComplete;

    void Awake()
    {
        // The first instance to wake keeps the static reference; later ones don't replace it.
        Instance = Instance ?? this;
    }

    void Start()
    {
        //register product ids with platform specific ids if supplied in inspector
        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i];
            //map all platform specific IDs
            foreach (var itemStoreInfo in item.storeSKUs)
            {
                string storeString = GetStoreString(itemStoreInfo.store);
                if (!string.IsNullOrEmpty(storeString))
                {
                    OpenIAB.mapSku(item.Id, storeString, itemStoreInfo.sku);
                }
            }
        }

        var options = new Options();
        // Google and Amazon are preferred, inventory isn't checked during setup, and the timeouts
        // are 10 s for inventory and 5 s for store discovery.
        options.prefferedStoreNames = new[] {OpenIAB_Android.STORE_GOOGLE, OpenIAB_Android.STORE_AMAZON};
        options.storeSearchStrategy = SearchStrategy.INSTALLER_THEN_BEST_FIT;
        options.checkInventory = false;
        options.checkInventoryTimeoutMs = 10 * 1000;
        options.discoveryTimeoutMs = 5 * 1000;
        options.verifyMode = OptionsVerifyMode.VERIFY_EVERYTHING;
        List<string> storeNameList = new List<string>();

        foreach (IABStoreConfig storeConfig in storeConfigs)
        {
            string storeString = GetStoreString(storeConfig.store);

            // A store is offered only when it has both a public key and an OpenIAB name; e.g. a
            // Nokia entry maps to an empty name and is dropped even with a key.
            if (!string.IsNullOrEmpty(storeConfig.publicKey))
            {
                if (!string.IsNullOrEmpty(storeString))
                {
                    options.storeKeys.Add(storeString, storeConfig.publicKey);
                    storeNameList.Add(storeString);
                }
            }
        }
        options.availableStoreNames = storeNameList.ToArray();

        //only start up if a store was setup correctly.
        if(storeNameList.Count > 0)
            OpenIAB.init(options);
        else
            Debug.Log("OpenIAB has been disabled! Atleast 1 valid store must be configured!");
    }

    void OnEnable()
    {
        // OnDisable removes the same set of handlers, so a disabled manager gets no billing
        // callbacks.
        OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent += OnItemDataReady;
        OpenIABEventManager.queryInventoryFailedEvent += OnItemDataFailed;
        OpenIABEventManager.purchaseSucceededEvent += OnPurchaseComplete;
        OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseSucceededEvent += OnItemConsumed;
        OpenIABEventManager.consumePurchaseFailedEvent += OnItemFailedToConsume;
    }

    void OnDisable()
    {
        OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
        OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
        OpenIABEventManager.queryInventorySucceededEvent -= OnItemDataReady;
        OpenIABEventManager.queryInventoryFailedEvent -= OnItemDataFailed;
        OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseComplete;
        OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
        OpenIABEventManager.consumePurchaseSucceededEvent -= OnItemConsumed;
        OpenIABEventManager.consumePurchaseFailedEvent -= OnItemFailedToConsume;
    }

    string GetStoreString(IABStores store)
    {
        switch (store)
        {
            case IABStores.Google:
                return OpenIAB_Android.STORE_GOOGLE;
            case IABStores.Amazon:
                return OpenIAB_Android.STORE_AMAZON;
            case IABStores.Samsung:
                return OpenIAB_Android.STORE_SAMSUNG;
            case IABStores.Skubit:
                return OpenIAB_Android.STORE_SKUBIT;
            case IABStores.Skubit_Test:
                return OpenIAB_Android.STORE_SKUBIT_TEST;
            case IABStores.Yandex:
                return OpenIAB_Android.STORE_YANDEX;
            case IABStores.Appland:
                return OpenIAB_Android.STORE_APPLAND;
            case IABStores.SlideME:
                return OpenIAB_Android.STORE_SLIDEME;
            case IABStores.Aptoide:
                return OpenIAB_Android.STORE_APTOIDE;
            case IABStores.iOS_AppStore:
                return OpenIAB_iOS.STORE;
            // Nokia and any unlisted value map to an empty string, which callers treat as no
            // store.
            default:
                return string.Empty;
        }
    }

    void DebugLog(string message, LogType messageLogType = LogType.Log)
    {
        // Unity's LogType runs Error, Assert, Warning, Log, Exception from 0 upward, so a larger
        // value is filtered out. With minLogLevel Warning, Log messages are dropped while Warning
        // and Error pass. Assert passes the filter but has no case below, so it prints nothing.
        if (messageLogType > minLogLevel)
        {
            return;
        }

        switch (messageLogType)
        {
            case LogType.Log:
                Debug.Log(message, gameObject);
                break;
            case LogType.Warning:
                Debug.LogWarning(message, gameObject);
                break;
            case LogType.Error:
                Debug.LogError(message, gameObject);
                break;
        }
    }

    //find a build item via its product id
    public Pack GetItemByProductId(string productId)
    {
        for (int i = 0; i < itemList.Count; i++)
        {
            Pack s = itemList[i];
            if (s.isProductId(productId))
            {
                return s;
            }
        }
        return null;
    }

    //purchase a pack (consumable)
    public void PurchaseItem(string productId, ConsumeTypes consumeType = ConsumeTypes.AutoConsume)
    {
        // A new payload is made for each purchase and compared in OnPurchaseComplete.
        activeDeveloperPayload = GenerateUniqueID();
        if (consumeType == ConsumeTypes.Subscription)
        {
            OpenIAB.purchaseSubscription(productId, activeDeveloperPayload);
        }
        else
        {
            OpenIAB.purchaseProduct(productId, activeDeveloperPayload);
        }
    }

    public string GenerateUniqueID()
    {
        // Reseeds Unity's shared random generator from the low 32 bits of the local clock ticks,
        // which also changes the sequence every later UnityEngine.Random call sees.
        UnityEngine.Random.seed = (int) DateTime.Now.Ticks;

        if (!PlayerPrefs.HasKey("DeviceID"))
        {
            // The device id is a random int stored once in PlayerPrefs and reused on later calls.
            PlayerPrefs.SetString("DeviceID", UnityEngine.Random.Range(int.MinValue, int.MaxValue).ToString());
        }

        // Seconds since the game's EpochStart, a random int and the device id are concatenated,
        // then MD5-hashed.
        var ticks = (DateTime.UtcNow - Singleton<Game>.Instance.EpochStart).TotalSeconds;
        int random = UnityEngine.Random.Range(int.MinValue, int.MaxValue);
        var deviceID = PlayerPrefs.GetString("DeviceID", string.Empty);

        var concat = ticks.ToString() + random.ToString() + deviceID;
        byte[] inputBytes = Encoding.ASCII.GetBytes(concat);
        byte[] hash = MD5.Create().ComputeHash(inputBytes);

        // BitConverter gives dash-separated hex pairs; removing the dashes and lowercasing yields
        // 32 hex characters. The device id is appended, so a device id of -12345 gives those 32
        // characters followed by -12345.
        var md5 = BitConverter.ToString(hash).Replace("-", string.Empty).ToLower();

        return md5 + deviceID;
    }

    public void ConsumeItem(string productId)
    {
        // Before inventory has loaded there is no recorded purchase, so the call is ignored.
        if (!itemDataReady)
        {
            return;
        }
        var item = GetItemByProductId(productId);
        if (item.purchase != null)
        {
            // Clearing purchase means a later call for the same pack does nothing until a new
            // purchase is recorded.
            OpenIAB.consumeProduct(item.purchase);
            item.purchase = null;
        }
    }

    void OnBillingSupported()
    {
        billingSupported = true;
        //query for information concerning our pack(s) once we know we have billing

        string[] tempSkuArrayList = new string[itemList.Count];

        for (int i = 0; i < itemList.Count; i++)
        {
            var item = itemList[i];
            // Generic ids are queried; the SKUs mapped in Start relate them to store-specific
            // ones.
            tempSkuArrayList[i] = item.Id;
        }
        OpenIAB.queryInventory(tempSkuArrayList);
    }

    void OnBillingNotSupported(string error)
    {
        billingSupported = false;
        DebugLog(error, LogType.Error);
    }

    void OnItemDataReady(Inventory inventory)
    {
        var inventoryList = inventory.GetAllAvailableSkus();
        DebugLog("Item data ready!" + inventoryList.Count);
        if (inventoryList.Count > 0)
        {
            foreach (var skuEntry in inventoryList)
            {
                DebugLog("Loaded item from inventory: " + skuEntry.Sku);
                //locate IAPItem in our itemList to update purchase state on
                var item = GetItemByProductId(skuEntry.Sku);
                // The store's price string replaces the inspector price, and any owned purchase is
                // recorded for consumption below.
                item.Price = skuEntry.Price;
                item.purchase = inventory.GetPurchase(skuEntry.Sku);
            }

            if (OnIABInventoryReady != null)
            {
                OnIABInventoryReady();
            }
        }
        else
        {
            DebugLog("No items are in the loaded IAB inventory!");
        }

        // Must be set before the loop below, because ConsumeItem returns early while it is false.
        itemDataReady = true;

        // auto consume items (like gold, coins, power ups)

        foreach (var pack in itemList)
        {
            // ConsumeItem doesn't look at pack.type, so every pack with a recorded purchase is
            // consumed here.
            ConsumeItem(pack.Id);
        }
    }

    void OnItemDataFailed(string Error)
    {
        DebugLog("ItemDataFailed! " + Error);

        //continue using the built in copy in the event item data can't be retrieved
        if (isCachedDataReady)
        {
            itemDataReady = true;
            if (OnIABInventoryFailed != null)
            {
                OnIABInventoryFailed();
            }
        }
    }

    void OnPurchaseComplete(Purchase purchase)
    {
        var item = GetItemByProductId(purchase.Sku);
        //spoof prevention check
        if (purchase.DeveloperPayload == activeDeveloperPayload)
        {
            // A state of 0 is treated as success; any other state is reported as cancelled or
            // refunded.
            if (purchase.PurchaseState == 0)
            {
                if (item != null)
                {
	                // Every granted purchase turns ads off, whatever the pack.
	                if (Game.Instance.PlayerData.IsAdsEnable)
	                {
		                Game.Instance.DisableAdmob();
		                Game.Instance.PlayerData.IsAdsEnable = false;
	                }

                    // Checked in this order, so a pack with Money above 0 is granted as money even
                    // if its id is unlimitedfuel or removeadverts.
                    if (item.IsMoneyPack)
                    {
                        Game.Instance.PlayerData.Money += item.Money;

                        GarageContoller.Instance.UpdateTopBarMoney();

                        PopupsManager.Instance.ShowPopupWithParams(
	                        $"Purchase successfully completed. You got {TextUtils.FormatValueWithCommas(item.Money, true)}");
                    }
                    else if (item.IsUnlimitedFuel)
                    {
                        //positive actions
	                    Game.Instance.PlayerData.IsUnlimitedFuel = true;

	                    PopupsManager.Instance.ShowPopupWithParams(
		                    "Purchase successfully completed. You got unlimited fuel");
                    }
                    else if (item.IsRemoveAds)
                    {
	                    PopupsManager.Instance.ShowPopupWithParams(
		                    "Purchase successfully completed. Ads removed.");
                    }

                    //Broadcast success event to everyone else.
                    if (OnIABPurchaseComplete != null)
                    {
                        OnIABPurchaseComplete(item);
                    }

                    // ManualConsume and Subscription packs keep their purchase for a later
                    // ConsumeItem call or the next inventory load.
                    if (item.type == ConsumeTypes.AutoConsume)
                    {
                        OpenIAB.consumeProduct(purchase);
                        item.purchase = null;
                    }

					GoogleAnalytics.Instance.LogEvent("IAB", "Completed Purchases", item.Id, 0);

                }
                else
                {
	                GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "Invalid item purchase attempt (" + purchase.Sku + ")", 0);
                }
            }
            else
            {
                PopupsManager.Instance.ShowPopupWithParams(
					"Purchase Failed! \nYour purchase was either cancelled or refunded! Check your Google account or contact us for assistance!");

				GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "Purchase state was not a success, it was: " + purchase.PurchaseState, 0);
            }
        }
        else
        {
            PopupsManager.Instance.ShowPopupWithParams(
				"Purchase Failed! \nThere was a problem with your purchase, you have not been charged. Check your Google account or contact us for assistance!");

			GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "Spoof prevention caught invalid payload: " + purchase.DeveloperPayload + " VS " + activeDeveloperPayload, 0);
        }

        // Cleared on every outcome; a later result with a non-empty payload then fails the match
        // until PurchaseItem sets a new one.
        activeDeveloperPayload = string.Empty;
    }

    void OnPurchaseFailed(int errorCode, string errorMessage)
    {
        // A failure clears the payload just as a completion does.
        activeDeveloperPayload = string.Empty;
		GoogleAnalytics.Instance.LogEvent("IAB", "Purchase Errors", "(" + errorCode + ") " + errorMessage, 0);

		PopupsManager.Instance.ShowPopupWithParams(
			"Purchase Failed! (" + errorCode + ") " + "Purchase failed! " + errorMessage);

    }

    void OnItemConsumed(Purchase purchase)
    {
    }

    void OnItemFailedToConsume(string error)
    {
    }

}

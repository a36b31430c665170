/*
 * Drives the shop through Play's scenes and checks popups, PlayerData, the saved file,
 * AdMob_Manager flags and analytics events in the "IAB" category. Every test boots a fresh world,
 * so money starts at 500 and the event log begins empty. Pay arms one successful purchase before
 * clicking, so any other buy goes unpaid. Tests that reshape or replay a store answer register
 * their handler through Boot's beforeStart callback.
 */
using System;
using System.Linq;
using OnePF;
using UnityEngine;
using Xunit;

// Purchases in the shop (IAB_Manager): the stand-in store answers unpaid unless a test pays,
// and a test may alter the store's answer to the purchase in flight (a handler that runs first).
public class PurchaseTests
{
	/// <summary>
	/// Popup text when the store refuses. Its matching error event label is "(3) " plus
	/// OpenIAB.NoStore, checked below.
	/// </summary>
	const string Unpaid = "Purchase Failed! (3) Purchase failed! Billing is not available: there is no store here";

	/// <summary>
	/// Labels come back in recorded order, so tests can compare whole sequences, not just counts.
	/// </summary>
	static string[] IabEvents(string action)
	{
		return GoogleAnalytics.Events.Where(e => e.category == "IAB" && e.action == action).Select(e => e.label).ToArray();
	}

	/// <summary>
	/// The armed success covers only the next purchase; the buy after it fails again.
	/// </summary>
	static string Pay(string button)
	{
		OpenIAB.SucceedNextPurchase();
		return Play.Do("click " + button, "screen");
	}

	[Fact]
	public void UnpaidPurchasesOfEveryKindFailWithAPopupAndCreditNothing()
	{
		Play.Boot();
		Assert.Contains("Money1Price: $0.99\n", Play.Do("click Play", "click Shop", "screen"));
		// Each popup is dismissed before the next buy, so each screen shows only that item's
		// failure.
		foreach (string item in new[] { "Money1", "Money2", "Money3", "Unlimitedfuel", "Removeadverts" })
			Assert.Contains("PopupText: " + Unpaid + "\n", Play.Do("click Buy" + item, "screen", "click PopupOk"));
		// Five buy clicks, so exactly five "(3)" errors.
		Assert.Equal(5, IabEvents("Purchase Errors").Count(l => l == "(3) " + OpenIAB.NoStore));
		Assert.Empty(IabEvents("Completed Purchases"));
		Assert.Equal(500, Play.Data.Money);
		Assert.False(Play.Data.IsUnlimitedFuel);
		Assert.True(Play.Data.IsAdsEnable);
		Assert.True(AdMob_Manager.Instance.EnableAdMob);
		string shop = Play.Do("screen");
		Assert.Contains("[BuyUnlimitedfuel]", shop);
		Assert.Contains("[BuyRemoveadverts]", shop);
	}

	[Fact]
	public void PaidMoneyPackIsCreditedOnceShownInTheGarageAndTurnsAdsOff()
	{
		Purchase paid = null;
		// paid ?? p keeps only the first purchase, so the same object can be sent again later.
		Play.Boot(() => OpenIABEventManager.purchaseSucceededEvent += p => paid = paid ?? p);
		Play.Do("click Play", "click Shop");
		Assert.Contains("PopupText: Purchase successfully completed. You got 20,000\n", Pay("BuyMoney2"));
		// 500 starting money plus the 20,000 pack gives 20500.
		Assert.Equal(20500, Play.Data.Money);
		Assert.Equal(new[] { "money2" }, IabEvents("Completed Purchases"));
		Assert.False(Play.Data.IsAdsEnable);
		// The ads flag is written to the save file at once, not only held in memory.
		Assert.Contains("\"_isAdsEnable\":false", Play.SavedFile);
		Assert.False(AdMob_Manager.Instance.EnableAdMob);
		Assert.False(AdMob_Manager.Instance.BannerLoadOnStart);

		// The store sending the same purchase again is refused, and the next purchase is unpaid again.
		Play.Do("click PopupOk");
		// Replays the already credited purchase; money must stay at 20500.
		OpenIABEventManager.PurchaseSucceeded(paid);
		Assert.Contains("There was a problem with your purchase", Play.Do("screen", "click PopupOk"));
		Assert.Contains(Unpaid, Play.Do("click BuyMoney2", "screen", "click PopupOk"));
		Assert.Equal(20500, Play.Data.Money);
		// After the shop closes, money is shown with a thousands separator.
		Assert.Contains("Money: 20,500\n", Play.Do("click Close", "screen"));
	}

	[Fact]
	public void PaidRemoveAdsAndUnlimitedFuelSetTheirFlagsAndLeaveTheShop()
	{
		Play.Boot();
		Play.Do("click Play", "click Shop");
		string shop = Pay("BuyRemoveadverts");
		Assert.Contains("PopupText: Purchase successfully completed. Ads removed.\n", shop);
		Assert.DoesNotContain("[BuyRemoveadverts]", shop);
		Assert.DoesNotContain("ShopNote", shop);
		Assert.False(Play.Data.IsAdsEnable);
		Assert.False(AdMob_Manager.Instance.EnableAdMob);

		Play.Do("click PopupOk");
		shop = Pay("BuyUnlimitedfuel");
		Assert.Contains("PopupText: Purchase successfully completed. You got unlimited fuel\n", shop);
		Assert.DoesNotContain("[BuyUnlimitedfuel]", shop);
		Assert.True(Play.Data.IsUnlimitedFuel);
		Assert.Contains("\"_isUnlimitedFuel\":true", Play.SavedFile);
		Assert.Equal(500, Play.Data.Money);
		Assert.Equal(new[] { "removeadverts", "unlimitedfuel" }, IabEvents("Completed Purchases"));

		// Starts a game after closing the shop; with unlimited fuel no object named "Fuel" exists.
		Play.Do("click PopupOk", "click Close", "click Select", "wait 6");
		Assert.Null(GameObject.Find("Fuel"));
	}

	[Fact]
	public void StoreAnswersThatAreNotACleanPaymentForThisPurchaseCreditNothing()
	{
		Action<Purchase> answer = null;
		// The handler calls whichever answer is current, so each case below reassigns it to change
		// the purchase before the game checks it.
		Play.Boot(() => OpenIABEventManager.purchaseSucceededEvent += p => answer(p));
		Play.Do("click Play", "click Shop");

		answer = p => p.DeveloperPayload = "forged";
		Assert.Contains("PopupText: Purchase Failed!  | There was a problem with your purchase, you have not been charged.", Pay("BuyMoney3"));
		Play.Do("click PopupOk");

		answer = p => p.PurchaseState = 2;
		Assert.Contains("Your purchase was either cancelled or refunded!", Pay("BuyMoney3"));
		Play.Do("click PopupOk");

		answer = p => p.Sku = "money9";
		// An unknown SKU shows no popup, though an error event is still logged.
		Assert.DoesNotContain("PopupText", Pay("BuyMoney3"));

		string[] errors = IabEvents("Purchase Errors");
		// One error per case, in the order the cases ran.
		Assert.Equal(3, errors.Length);
		Assert.StartsWith("Spoof prevention caught invalid payload: forged VS ", errors[0]);
		Assert.Equal("Purchase state was not a success, it was: 2", errors[1]);
		Assert.Equal("Invalid item purchase attempt (money9)", errors[2]);
		Assert.Empty(IabEvents("Completed Purchases"));
		Assert.Equal(500, Play.Data.Money);
		Assert.True(Play.Data.IsAdsEnable);
		Assert.True(AdMob_Manager.Instance.EnableAdMob);
	}
}

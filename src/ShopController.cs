/*
 * Shop singleton that fills the shop view from the purchase manager's item list and hides the
 * garage objects while the shop is open. Start subscribes to purchase and inventory events,
 * registers HideShopView as a garage back-to-menu action, then lists the items.
 */
using UnityEngine;



/// <summary>
/// Logic for shop
/// </summary>
public class ShopController : Singleton<ShopController>
{
	[SerializeField] ShopView _shopView;
	[SerializeField] GameObject _garageObjects;



	public void ShowShopView()
	{
		_garageObjects.SetActive(false);

		_shopView.Show();
	}

	public void HideShopView()
	{
		_garageObjects.SetActive(true);

		_shopView.Hide();
	}

	public void InitItems()
	{
		foreach(var item in IAB_Manager.Instance.itemList)
		{
			// Skips the remove-ads item once ads are off and the unlimited-fuel item once it is
			// owned.
			if(item.IsRemoveAds)
			{
				if(!Singleton<Game>.Instance.PlayerData.IsAdsEnable)
				{
					continue;
				}
			}
			if(item.IsUnlimitedFuel)
			{
				if(Singleton<Game>.Instance.PlayerData.IsUnlimitedFuel)
				{
					continue;
				}
			}

			_shopView.AddItem(item);
		}
	}

	private void OnPurchaseCompleted(Pack pack)
	{
		_shopView.RemoveItemByPackIfNeeded(pack);
	}

	private void Start()
	{
		IAB_Manager.OnIABPurchaseComplete += OnPurchaseCompleted;
		IAB_Manager.OnIABInventoryReady += () =>
		{
			_shopView.UpdatePrices();
		};

		Singleton<GarageContoller>.Instance.AddBackToMenuAction(HideShopView);

		InitItems();
	}
}

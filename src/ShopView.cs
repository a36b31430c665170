/*
 * Shop window that builds one item per pack from a matching prefab and keeps them in a list. It
 * sizes its panel in proportion to how many children the item container has. After prices change,
 * UpdatePrices refreshes every item's label. RemoveItemByPackIfNeeded destroys bought one-off
 * items and shrinks the panel. Show hides the info container when ads are already disabled for the
 * player.
 */
using UnityEngine;
using System.Collections.Generic;

public class ShopView : MonoBehaviour
{
    [SerializeField] private RectTransform _panel;
    [SerializeField] private RectTransform _itemsContainer;
    [SerializeField] private ShopItem _shopItemMoneyPrefab;
    [SerializeField] private ShopItem _shopItemRemoveAdsPrefab;
    [SerializeField] private ShopItem _shopItemUnlimitedFuelPrefab;
    [SerializeField] private GameObject _infoContainer;

    private float _initialWidth;
    private List<ShopItem> _items = new List<ShopItem>();

    public void Show()
    {
        gameObject.SetActive(true);
        if (!Game.Instance.PlayerData.IsAdsEnable)
        {
            _infoContainer.SetActive(false);
        }
        SetPanelWidthByItemsCount();
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }

    public void SetPanelWidthByItemsCount()
    {
        // A width of 0 marks the first call, so the panel's authored width is captured once and
        // reused.
        if(_initialWidth == 0)
        {
            _initialWidth = _panel.sizeDelta.x;
        }
        Vector2 size = _panel.sizeDelta;
        // The authored width counts as room for five items. For example, 1000 gives 200 per item,
        // so three children make the panel 600 wide.
        float width = _initialWidth / 5;
        _panel.sizeDelta = new Vector2(width * _itemsContainer.childCount, size.y);
    }

    public void AddItem(Pack pack)
    {
        // The item is parented to the container, so it counts toward the childCount used for
        // width.
        ShopItem shopItem = Instantiate(GetPrefabByPack(pack), _itemsContainer);
        shopItem.SetPack(pack);
        _items.Add(shopItem);
    }

    public void UpdatePrices()
    {
        foreach (ShopItem item in _items)
        {            
            item.UpdatePrice();
        }
    }

    public void RemoveItemByPackIfNeeded(Pack pack)
    {
        bool decrease = false;
        // Any call removes the first remove-ads item found and hides the info container, whatever
        // pack is passed. The unlimited-fuel item is removed only for an unlimited-fuel pack.
        foreach (ShopItem item in _items)
        {
            if (item.Pack.IsRemoveAds)
            {
                Destroy(item.gameObject);
                _infoContainer.SetActive(false);
                _items.Remove(item);
                decrease = true;
                // Breaking right after Remove is required, because continuing a foreach over a
                // List that was just modified throws InvalidOperationException.
                break;
            }
        }

        if (pack.IsUnlimitedFuel)
        {
            foreach (ShopItem item in _items)
            {
                if (item.Pack.IsUnlimitedFuel)
                {
                    Destroy(item.gameObject);
                    _items.Remove(item);
                    decrease = true;
                    break;
                }
            }
        }

        if (decrease)
        {
            SetPanelWidthByItemsCount();
        }
    }

    private ShopItem GetPrefabByPack(Pack pack)
    {
        // Checks run in order (money, then unlimited fuel, then remove ads), so a pack with
        // several flags gets the first matching prefab.
        if (pack.IsMoneyPack)
        {
            return _shopItemMoneyPrefab;
        }
        if(pack.IsUnlimitedFuel)
        {
            return _shopItemUnlimitedFuelPrefab;
        }
        if (pack.IsRemoveAds)
        {
            return _shopItemRemoveAdsPrefab;
        }
        return null;
    }
}

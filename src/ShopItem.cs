/*
 * One shop entry. SetPack stores the pack, shows the money amount and a size-based icon for money
 * packs, shows the price and wires the buy button. The button starts a purchase when online and
 * shows a popup otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class ShopItem : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _money;
    [SerializeField] private TextMeshProUGUI _price;
    [SerializeField] private Button _buyButton;
    [SerializeField] private Image _moneyImage;

    [SerializeField] private Sprite[] _moneyIcons;

    public Pack Pack { get; set; }

    public void SetPack(Pack pack)
    {
        Pack = pack;
        if (pack.IsMoneyPack)
        {
            _money.text = TextUtils.FormatValueWithCommas(pack.Money);
            // Icon tiers: below 10000 uses icon 0, 10000 to 29999 uses icon 1, and 30000 or more
            // uses icon 2. For example, 25000 gets icon 1.
            if (Pack.Money < 10000)
            {
                _moneyImage.sprite = _moneyIcons[0];
            }
            else if(Pack.Money < 30000)
            {
                _moneyImage.sprite = _moneyIcons[1];
            }
            else
            {
                _moneyImage.sprite = _moneyIcons[2];
            }
        }
        _price.text = pack.Price;
        SetButtonClickListener();
    }

    public void UpdatePrice()
    {
        _price.text = Pack.Price;
    }

    public void SetButtonClickListener()
    {
        // Clearing first stops repeated SetPack calls from stacking several purchase handlers. The
        // lambda reads Pack at click time, so it always buys the pack currently assigned.
        _buyButton.onClick.RemoveAllListeners();
        _buyButton.onClick.AddListener(() => 
        {
            if (Game.Instance.IsConnectionAvailable())
            {
                IAB_Manager.Instance.PurchaseItem(Pack.Id, IAB_Manager.ConsumeTypes.AutoConsume);
            }
            else
            {
                PopupsManager.Instance.ShowPopupWithParams("There is no internet connection. Please, check your network connection.");
            }            
        });
    }
}

/*
 * A loading screen that fills its labels from Game.Instance.PlayerData when shown, requests a
 * banner from AdMob_Manager, and calls AdMob_Manager again to hide the banner when hidden.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GameLoadingView : LoadingView
{
    [SerializeField]
    private RectTransform _admobBanerPoint;

    [SerializeField]
    private TextMeshProUGUI _money;
    [SerializeField]
    private TextMeshProUGUI _distance;
    [SerializeField]
    private TextMeshProUGUI _maxSpeed;
    [SerializeField]
    private TextMeshProUGUI _bonusCollected;
    [SerializeField]
    private Image _rankImage;
    [SerializeField]
    private Sprite[] _rankSprites;


    public override void Show()
    {
        base.Show();
        // Stats are reread on each Show.
        SetInfos();
        AdMob_Manager.Instance.LoadPositionedBanner(true);
    }
    public override void Hide()
    {
        base.Hide();
        AdMob_Manager.Instance.HideBanner(false);
    }
    public void SetInfos()
    {
        PlayerData playerData = Game.Instance.PlayerData;
        _money.text = TextUtils.FormatValueWithCommas(playerData.Money);
        // TotalDistance is divided by 1000 before the km suffix, so 12345 shows as "12.3km".
        _distance.text = "Total Distance : " + TextUtils.TruncateDecimal(playerData.TotalDistance / 1000f, 1) + "km";
        _maxSpeed.text = "Max Speed : " + playerData.MaxSpeed + "km/h";
        _bonusCollected.text = "Bonus Found : " + playerData.BonusFound + "/" + Game.Instance.BonusCount;
        // Rank indexes _rankSprites directly, so it must be below the array's length.
        _rankImage.sprite = _rankSprites[playerData.Rank];
    }
}

/*
 * Refuel interstitial. Show activates the view and fills in the trip statistics. It then tweens
 * the fuel gauge to full over the refilling duration. When the tween completes, a coroutine waits
 * one frame, hides the filling text and reveals the Go button. Hide stops coroutines and resets
 * the gauge, filling text and button for the next showing.
 */
using DG.Tweening;
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RefuelView : MonoBehaviour
{
    [SerializeField] private Image _refuelImage;
    [SerializeField] private TextMeshProUGUI _totalDistance;
    [SerializeField] private TextMeshProUGUI _maxSpeed;
    [SerializeField] private TextMeshProUGUI _bonusFound;
    [SerializeField] private TextMeshProUGUI _fillingText;
    [SerializeField] private Button _goButton;

    /// <summary>
    /// Length in seconds of the gauge fill tween, so the Go button appears about 8 seconds after
    /// Show.
    /// </summary>
    private float _reffilingDuration = 8;


    public bool IsVisible => gameObject.activeSelf;

    public void Show()
    {
        gameObject.SetActive(true);
        Setup();
    }

    public void Hide()
    {
        StopAllCoroutines();
        _refuelImage.fillAmount = 0;
        _fillingText.enabled = true;
        _goButton.gameObject.SetActive(false);
        gameObject.SetActive(false);
    }

    private void Setup()
    {
        // Casting before dividing forces floating-point division, so 12345 metres becomes 12.345
        // km before truncation.
        float totalDistance = (float)Game.Instance.PlayerData.TotalDistance / 1000;
        _totalDistance.text = "Total Distance : " + TextUtils.TruncateDecimal(totalDistance) + "km";
        _maxSpeed.text = "Max Speed : " + Game.Instance.PlayerData.MaxSpeed + "km/h";
        _bonusFound.text = "Bonus Found : " + Game.Instance.PlayerData.BonusFound + "/" + Game.Instance.BonusCount;

        FillFuel();
    }

    private void FillFuel()
    {
        _refuelImage.DOFillAmount(1, _reffilingDuration).OnComplete(DoAfterFill);
    }

    private void DoAfterFill()
    {
        StartCoroutine("waitUntilBannerShows");
    }

    private IEnumerator waitUntilBannerShows()
    {
        yield return null;
        _fillingText.enabled = false;
        _goButton.gameObject.SetActive(true);
    }
}

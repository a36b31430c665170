/*
 * Drives the garage screen: it toggles its canvas, shows a selected car's stats, lock state, price
 * and purchase panel, enables the play button, and matches scene lighting to the saved graphics
 * quality. The displayed money works as a pair. SetMoney records the current PlayerData.Money in
 * _money and shows it. SmoothChangeMoney then animates the text from that recorded value to the
 * new balance and calls SetMoney at the end, so the next animation starts from there. Stat bars
 * tween with DOTween over _animationTime.
 */
using DG.Tweening;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class GarageView : MonoBehaviour
{
    [SerializeField]
    private Canvas _canvas;
    [SerializeField]
    private Image[] _carSelectionssIndicators;
    [SerializeField]
    private Image _lockedImage;
    [SerializeField]
    private Button _playButton;
    [SerializeField]
    private Sprite _selectedIndicatorSprite;
    [SerializeField]
    private Sprite _notSelectedIndicatorSprite;
    [SerializeField]
    private TextMeshProUGUI _moneyText;
    [SerializeField]
    private TextMeshProUGUI _carAccelerationValueText;
    [SerializeField]
    private TextMeshProUGUI _carSpeedValueText;
    [SerializeField]
    private TextMeshProUGUI _carHandlingValueText;
    [SerializeField]
    private Image _carAccelerationValueImage;
    [SerializeField]
    private Image _carSpeedValueImage;
    [SerializeField]
    private Image _carHandlingValueImage;
    [SerializeField]
    private GameObject _buyCarPanel;
    [SerializeField]
    private TextMeshProUGUI _carPriceText;

    [SerializeField]
    private ReflectionProbe _reflectionProbe;
    [SerializeField]
    private LightProbeGroup _lightProbeGroup;
    [SerializeField]
    private Light[] _highGraphicsLights;

    private int _money;
    /// <summary>
    /// The number of seconds used by both the stat-bar tweens and the money animation.
    /// </summary>
    private float _animationTime = 0.5f;

    public void Show()
    {
        // Show and Hide only switch the Canvas, so the GameObject and its scripts stay active.
        EnableCanvas();
    }

    public void Hide()
    {
        DisableCanvas();
    }

    public void EnableCanvas()
    {
        _canvas.enabled = true;
    }

    public void DisableCanvas()
    {
        _canvas.enabled = false;
    }

    public void SetGraphicsQuality()
    {
        // Without both probes the method returns before touching anything, the lights included.
        if(_reflectionProbe == null || _lightProbeGroup == null)
        {
            return;
        }

        GraphicsQuality graphicsQuality = Game.Instance.PlayerData.GraphicsQuality;

        // Only LOW turns the probes and extra lights off; any other quality turns them on.
        _reflectionProbe.enabled = graphicsQuality != GraphicsQuality.LOW;
        _lightProbeGroup.enabled = graphicsQuality != GraphicsQuality.LOW;

        foreach (Light light in _highGraphicsLights)
        {
            light.enabled = graphicsQuality != GraphicsQuality.LOW;
        }
    }

    public void ShowLockedImage()
    {
        _lockedImage.enabled = true;
    }
    public void HideLockedImage()
    {
        _lockedImage.enabled = false;
    }
    public void EnablePlayButton()
    {
        _playButton.interactable = true;
    }
    public void DisablePlayButton()
    {
        _playButton.interactable = false;
    }
    public void ShowBuyCarPanel()
    {
        _buyCarPanel.SetActive(true);
    }
    public void HideBuyCarPanel()
    {
        _buyCarPanel.SetActive(false);
    }
    public void SetCarPrice(float price)
    {
        _carPriceText.text = TextUtils.FormatValueWithCommas(price);
    }
    public void SetAccelerationValue(float value)
    {
        _carAccelerationValueText.text = ((int)value) + "%";
        // The value is a percentage: 75 shows "75%" and tweens the bar to 0.75. The text
        // truncates, so 74.9 shows "74%".
        float fillAmount = value / 100;
        _carAccelerationValueImage.DOFillAmount(fillAmount, _animationTime);
    }
    public void SetSpeedValue(float value)
    {
        _carSpeedValueText.text = ((int)value) + "%";
        float fillAmount = value / 100;
        _carSpeedValueImage.DOFillAmount(fillAmount, _animationTime);
    }
    public void SetHandlingValue(float value)
    {
        _carHandlingValueText.text = ((int)value) + "%";
        float fillAmount = value / 100;
        _carHandlingValueImage.DOFillAmount(fillAmount, _animationTime);
    }
    public void SelectIndicator(int index)
    {
        // All indicators are reset first, so only index keeps the selected sprite; index must be
        // within the array.
        DeselectIndicators();
        _carSelectionssIndicators[index].sprite = _selectedIndicatorSprite;
    }
    public void SetMoney()
    {
        _money = Game.Instance.PlayerData.Money;
        _moneyText.text = TextUtils.FormatValueWithCommas(Game.Instance.PlayerData.Money); 
    }
    public void SmoothChangeMoney()
    {
        // Example: SetMoney recorded 500 and the balance is now 1500. The text counts up through
        // values such as 1,000 to 1,500 over 0.5 s, then SetMoney records 1500.
        StartCoroutine(GameUtils.SmoothChange(_money, Game.Instance.PlayerData.Money, _animationTime,
            (float f) =>
            {
                _moneyText.text = TextUtils.FormatValueWithCommas(f);
            },
            SetMoney)
            );
    }
    private void DeselectIndicators()
    {
        foreach (Image selectionIndicator in _carSelectionssIndicators)
        {
            selectionIndicator.sprite = _notSelectedIndicatorSprite;
        }
    }
    private void Start()
    {
        SetMoney();
    }
}

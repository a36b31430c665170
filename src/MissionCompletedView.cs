/*
 * Drives the end-of-mission screen for both win and failure, using panels that the caller turns on
 * one by one. Show refreshes ad banners, mutes game audio, activates the view and starts polling
 * for an ad. Hide unmutes audio and turns off the money, text and detail panels. The text and rank
 * setters read the player's money and rank sprites from the game singletons.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class MissionCompletedView : MonoBehaviour
{
    [SerializeField] private GameObject _missionWinTextPanel;
    [SerializeField] private GameObject _missionFailedTextPanel;
    [SerializeField] private GameObject _moneyPanel;
    [SerializeField] private GameObject _missionRewardDetailsPanel;
    [SerializeField] private GameObject _missionFailedDetailsPanel;
    [SerializeField] private GameObject _winRankInfoPanel;
    [SerializeField] private TextMeshProUGUI _moneyText;
    [SerializeField] private TextMeshProUGUI _rewardMoneyText;
    [SerializeField] private TextMeshProUGUI _missionTypeName;
    [SerializeField] private TextMeshProUGUI _failedInfoText;
    [SerializeField] private TextMeshProUGUI _failedPointsText;
    [SerializeField] private TextMeshProUGUI _winPointsText;
    [SerializeField] private Image _winRankImage;
    [SerializeField] private Image _currentRankImage;
    [SerializeField] private Image _nextRankImage;
    [SerializeField] private Image _failedRankImage;
    [SerializeField] private Button _failedContinueButton;
    [SerializeField] private IAS_HandlerCanvas _ias;

    private UnityEngine.Events.UnityAction _failedContinueButtonAction;

    public bool IsVisible => gameObject.activeSelf;

    /// <summary>
    /// The object must be active before StartCoroutine runs, because Unity cannot start a coroutine
    /// on an inactive object. That is why SetActive comes before checkIas.
    /// </summary>
    public void Show()
    {
        IAS_Manager.RefreshBanners(0, 1);
        // The rank info panel is switched off only for the highest rank. Hide does not switch it
        // back on.
        if (Game.Instance.IsHighestRank)
        {
            _winRankInfoPanel.SetActive(false);
        }
        Game.Instance.MuteSounds();
        gameObject.SetActive(true);
        StartCoroutine(checkIas());
    }

    public void Hide()
    {
        Game.Instance.UnMuteSounds();
        HideMoneyPanel();
        HideMissionWinTextPanel();
        HideMissionFailedTextPanel();
        HideMissionFailedDetailsPanel();
        HideMissionRewardDetailsPanel();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The click handler removes the given action and itself after the first click, so each call
    /// wires the action for one press only.
    /// </summary>
    public void AddFailedContinueButtonAction(UnityEngine.Events.UnityAction action)
    {
        _failedContinueButtonAction = action;
        _failedContinueButton.onClick.AddListener(action);
        // removeAction is declared null first so the lambda can refer to itself and take itself
        // off the button after the first click.
        UnityEngine.Events.UnityAction removeAction = null;
        removeAction = () => {
            _failedContinueButton.onClick.RemoveListener(action);
            _failedContinueButton.onClick.RemoveListener(removeAction);
        };
        _failedContinueButton.onClick.AddListener(removeAction);
    }

    public void ShowMissionWinTextPanel()
    {
        _missionWinTextPanel.SetActive(true);
    }

    public void HideMissionWinTextPanel()
    {
        _missionWinTextPanel.SetActive(false);
    }

    public void ShowMissionFailedTextPanel()
    {
        _missionFailedTextPanel.SetActive(true);
    }

    public void HideMissionFailedTextPanel()
    {
        _missionFailedTextPanel.SetActive(false);
    }

    public void ShowMoneyPanel()
    {
        _moneyPanel.SetActive(true);
        _moneyText.text = TextUtils.FormatValueWithCommas(Game.Instance.PlayerData.Money);
    }

    public void HideMoneyPanel()
    {
        _moneyPanel.SetActive(false);
    }

    public void ShowMissionRewardDetailsPanel()
    {
        _missionRewardDetailsPanel.SetActive(true);
    }

    public void HideMissionRewardDetailsPanel()
    {
        _missionRewardDetailsPanel.SetActive(false);
    }

    public void ShowMissionFailedDetailsPanel()
    {
        _missionFailedDetailsPanel.SetActive(true);
    }

    public void HideMissionFailedDetailsPanel()
    {
        _missionFailedDetailsPanel.SetActive(false);
    }

    public void SetRewardMoneyText(float value)
    {
        _rewardMoneyText.text = TextUtils.FormatValueWithCommas(value);
    }

    public void SetMissionTypeName(string typeName)
    {
        _missionTypeName.text = typeName;
    }

    public void SetFailedInfoText(string info)
    {
        _failedInfoText.text = info;
    }

    /// <summary>
    /// Shows the balance plus the reward without changing stored money. For example, money 1000 and
    /// value 250 display as the formatted 1250.
    /// </summary>
    public void AddMoney(int value)
    {
        int currentValue = Game.Instance.PlayerData.Money;
        _moneyText.text = TextUtils.FormatValueWithCommas(currentValue + value);
    }

    public void SetWinRankImage()
    {
        _winRankImage.sprite = GameController.Instance.RankController.CurrentRankSprite;
    }

    public void SetFailedRankImage()
    {
        _failedRankImage.sprite = GameController.Instance.RankController.CurrentRankSprite;
    }

    public void SetWinCurrentRankImage()
    {
        _currentRankImage.sprite = GameController.Instance.RankController.CurrentRankSprite;
    }

    public void SetWinNextRankImage()
    {
        _nextRankImage.sprite = GameController.Instance.RankController.NextRankSprite;
    }

    public void SetWinPoints(int points)
    {
        if (Game.Instance.PlayerData.IsFreeMission)
        {
            _winPointsText.text = TextUtils.FormatValueWithCommas(points);
        }
        else
        {
            _winPointsText.text = TextUtils.FormatValueWithCommas(points);
        }
    }

    public void SetFailedPoints(int points)
    {
    }

    /// <summary>
    /// Checks ad readiness once per frame. Once an ad is ready, it tints the ad handler's image
    /// white and the coroutine ends.
    /// </summary>
    private System.Collections.IEnumerator checkIas()
    {
        while (IAS_Manager.IsAdReady(0, 1, 0) == false)
        {
            yield return null;
        }

        _ias.GetComponent<Image>().color = Color.white;
    }

    /// <summary>
    /// Stops the polling coroutine when the view is disabled, so it cannot tint the ad image after
    /// the screen is gone.
    /// </summary>
    private void OnDisable()
    {
        StopAllCoroutines();
    }
}

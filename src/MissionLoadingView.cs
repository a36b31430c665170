/*
 * Pre-mission briefing screen. SetMission fills the name, reward and info texts. Show activates
 * the view, sets the rank sprite, mutes audio and loads a positioned banner. The coroutine it
 * starts shows the Go button. Hide stops coroutines, hides the banner, unmutes audio and returns
 * the view to its loading state.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.Collections;
using System;

public class MissionLoadingView : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI _bigPanelInfo;
    [SerializeField] private TextMeshProUGUI _misionName;
    [SerializeField] private TextMeshProUGUI _rewardMoney;
    [SerializeField] private TextMeshProUGUI _smallPanelInfo;
    [SerializeField] private TextMeshProUGUI _timeLeft;
    [SerializeField] private TextMeshProUGUI _loading;
    [SerializeField] private Button _go;
    [SerializeField] private Image _rankImage;

    public bool IsVisible => gameObject.activeSelf;

    public void Show()
    {
        gameObject.SetActive(true);
        _rankImage.sprite = GameController.Instance.RankController.CurrentRankSprite;
        Game.Instance.MuteSounds();
        AdMob_Manager.Instance.LoadPositionedBanner();
        // The coroutine is started by name. Activation comes first because Unity cannot start a
        // coroutine on an inactive object.
        StartCoroutine("waitUntilBannerShows");
    }

    public void Hide()
    {
        StopAllCoroutines();
        AdMob_Manager.Instance.HideBanner();
        Game.Instance.UnMuteSounds();
        // Putting the Go button and loading label back means the next Show starts in the loading
        // state again.
        _go.gameObject.SetActive(false);
        _loading.enabled = true;
        gameObject.SetActive(false);
    }

    public void ShowGoButton()
    {
        _loading.enabled = false;
        _go.gameObject.SetActive(true);
    }

    public void SetMission(Mission mission)
    {
        _misionName.text = mission.name;
        _rewardMoney.text = TextUtils.FormatValueWithCommas(mission.reward);
        if (mission.type == MissionType.ARREST)
        {
            _smallPanelInfo.text = "Cause : " + mission.Cause + "\nProfile : " + mission.Profile;
        }
        else
        {
            _smallPanelInfo.text = mission.longInfo;
        }
        // A positive duration shows a countdown. For example, 125 seconds becomes a
        // 2-minute-5-second TimeSpan formatted as mm:ss. Otherwise shortInfo replaces the timer
        // text.
        if (mission.durationInSeconds > 0)
        {
            TimeSpan duration = TimeSpan.FromSeconds(mission.durationInSeconds);
            _timeLeft.text = "Timeleft: " + TextUtils.TimeSpanToMmss(duration);
            _bigPanelInfo.text = mission.objective + "\nTimeleft : " + TextUtils.TimeSpanToMmss(duration);
        }
        else
        {
            _timeLeft.text = mission.shortInfo;
            _bigPanelInfo.text = mission.objective;
        }
    }

    /// <summary>
    /// Shows the Go button on its first step, without waiting for any banner condition.
    /// </summary>
    private IEnumerator waitUntilBannerShows()
    {
        ShowGoButton();
        yield return null;
    }
}

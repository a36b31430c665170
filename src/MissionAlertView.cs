/*
 * Shows a mission alert with name, details and reward, and animates a "Loading" label until the
 * alert is hidden.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class MissionAlertView : MonoBehaviour
{
    [SerializeField]
    private TextMeshProUGUI _missionName;
    [SerializeField]
    private TextMeshProUGUI _missionDetails;
    [SerializeField]
    private TextMeshProUGUI _missionReward;
    [SerializeField]
    private TextMeshProUGUI _missionWaitTime;
    [SerializeField]
    private TextMeshProUGUI _computerLoadingText;

    public void Alert(Mission mission)
    {
        _missionName.text = mission.name;
        
        if (mission.IsArrest)
        {
            // Arrest missions show the cause and profile on two lines; others show the cause only.
            _missionDetails.text = "Cause : " + mission.Cause + "\nProfile : " + mission.Profile;
        }
        else
        {
            _missionDetails.text = mission.Cause;
        }

        _missionReward.text = "$" + TextUtils.FormatValueWithCommas(mission.reward);
        gameObject.SetActive(true);
        // Started by name so that Hide can stop it by name. Activation must come first because an
        // inactive object can't start coroutines.
        StartCoroutine("loadingAnimation");
    }

    public void Hide()
    {
        StopCoroutine("loadingAnimation");
        gameObject.SetActive(false);
    }

    public void SetWaitTime(float time)
    {
        _missionWaitTime.text = "(" + ((int)time) + ")";
    }

    private IEnumerator loadingAnimation()
    {
        int loadingCounter = 0;
        while (true)
        {
            loadingCounter++;
            string dots = ".";
            // The counter cycles 1, 2, 3: 1 gives ".", 2 gives "..", and 3 fails % 2 but passes %
            // 3, giving "...". The counter then resets to 0.
            if (loadingCounter % 2 == 0)
            {
                dots = "..";
            }
            else if (loadingCounter % 3 == 0)
            {
                dots = "...";
            }
            _computerLoadingText.text = "Loading" + dots;
            yield return new WaitForSeconds(0.3f);
            if (loadingCounter == 3)
            {
                loadingCounter = 0;
            }
        }
    }

    private void OnDisable()
    {
        // Also stops the animation when a parent deactivates this object.
        StopAllCoroutines();
    }
}

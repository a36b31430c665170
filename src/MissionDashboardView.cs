/*
 * In-mission HUD. SetupForMission picks the large or small container and the info label for the
 * mission kind. Update then turns the radar toward the target and shows distance or speed every
 * frame. Hide resets the target, status fill, warning colour and panel states, so the next setup
 * starts from defaults. Distances and bearings are measured from the active player vehicle in the
 * scene manager.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;
using System;

public class MissionDashboardView : MonoBehaviour
{
    [SerializeField] private GameObject _smallContainer;
    [SerializeField] private GameObject _bigContainer;
    [SerializeField] private GameObject _radarPanel;
    [SerializeField] private GameObject _statusPanel;

    [SerializeField] private RectTransform _radarTransform;

    [SerializeField] private TextMeshProUGUI _smallObjective;
    [SerializeField] private TextMeshProUGUI _smallInfoText;
    [SerializeField] private TextMeshProUGUI _smallInfo;
    [SerializeField] private TextMeshProUGUI _smallTimer;
    [SerializeField] private TextMeshProUGUI _bigObjective;
    [SerializeField] private TextMeshProUGUI _bigWarningText;
    [SerializeField] private TextMeshProUGUI _bigWarning;

    [SerializeField] private Image _missionWinStatusImage;


    private Transform _missionTargetTransform;

    private Mission _mission;


    public void Show()
    {
        gameObject.SetActive(true);
    }

    /// <summary>
    /// Radar is switched back on here because speed-training setup turns it off. The status panel
    /// goes off because arrest setup turns it on.
    /// </summary>
    public void Hide()
    {
        _missionTargetTransform = null;
        _missionWinStatusImage.fillAmount = 0;
        _bigWarning.color = Color.white;
        _statusPanel.SetActive(false);
        _smallContainer.SetActive(false);
        _bigContainer.SetActive(false);
        _radarPanel.SetActive(true);
        gameObject.SetActive(false);
    }

    public void SetupForMission(Mission mission)
    {
        _mission = mission;

        // Escort missions use the large container with a colour-coded distance. Every other
        // mission uses the small container. Mission kinds not listed below leave the small info
        // label unchanged.
        if (mission.IsEscort)
        {
            _bigContainer.SetActive(true);
            _bigObjective.text = mission.objective;
            _bigWarningText.text = "Distance";
            _bigWarning.color = Color.green;
        }
        else
        {
            _smallContainer.SetActive(true);
            _smallObjective.text = mission.objective;
            if (mission.IsAccidentMission || mission.type == MissionType.CHECKPOINTS_TRAINING)
            {
                _smallInfoText.text = "DISTANCE";
            }
            else if (mission.IsArrest)
            {
                _smallInfoText.text = "PROFILE";
                _smallInfo.text = mission.Profile;
                _statusPanel.SetActive(true);
            }
            else if (mission.IsSpeedTraining)
            {
                _smallInfoText.text = "SPEED";
                _radarPanel.SetActive(false);
            }
        }
    }

    public void SetMissionTime(double seconds)
    {
        _smallTimer.text = TextUtils.TimeSpanToMmss(TimeSpan.FromSeconds(seconds));
    }

    public void SetMissionTargetTransform(Transform missionTargetTransform)
    {
        _missionTargetTransform = missionTargetTransform;
    }

    /// <summary>
    /// The int cast truncates the distance, so 12.9 metres shows as 12.
    /// </summary>
    private int GetMissionTargetDistance()
    {
        int missionTargetDistance = (int)Vector3.Distance(_missionTargetTransform.position, RCC_SceneManager.Instance.activePlayerVehicle.transform.position);
        if (missionTargetDistance < 0)
        {
            missionTargetDistance = 0;
        }
        return missionTargetDistance;
    }

    public void SetMissionStatusImageValue(float value)
    {
        _missionWinStatusImage.DOFillAmount(value, 0.2f);
    }

    private void Update()
    {
        // Radar and distance need a target transform. Speed is updated whether or not a target is
        // set.
        if (_missionTargetTransform != null)
        {
            RotateRadar();
            if (_mission.IsAccidentMission || _mission.IsEscort || _mission.type == MissionType.CHECKPOINTS_TRAINING)
            {
                SetDistance();
            }
        }
        if (_mission.IsSpeedTraining)
        {
            SetSpeed();
        }
    }

    public void RotateRadar()
    {
        // Moving the target into the vehicle's local space makes Atan2(x, z) a bearing from the
        // vehicle's forward direction. For example, a local offset of (10, 0, 10) gives 45
        // degrees, meaning ahead and to the right.
        Vector3 vectorTarget = RCC_SceneManager.Instance.activePlayerVehicle.transform.InverseTransformPoint(_missionTargetTransform.position);
        float angleRadar = Mathf.Atan2(vectorTarget.x, vectorTarget.z) * Mathf.Rad2Deg;
        _radarTransform.localEulerAngles = new Vector3(0f, 180f, angleRadar);
    }

    private void SetDistance()
    {
        if (_mission.IsEscort)
        {
            int distance = GetMissionTargetDistance();
            _bigWarning.text = distance + "m";
            float maxDistance = _mission.winTarget;
            float currentDistance = distance;
            // The escort distance is a fraction of the mission's win target. With winTarget 100,
            // distance 85 gives 0.85 and shows red, 70 shows yellow, and 50 shows green.
            float percent = currentDistance / maxDistance;
            if (percent > 0.8f)
            {
                _bigWarning.color = Color.red;
            }
            else if (percent > 0.6f)
            {
                _bigWarning.color = Color.yellow;
            }
            else
            {
                _bigWarning.color = Color.green;
            }
        }
        else
        {
            _smallInfo.text = GetMissionTargetDistance() + "m";
        }
    }

    private void SetSpeed()
    {
        // Speed is truncated to whole km/h.
        _smallInfo.text = (int)RCC_SceneManager.Instance.activePlayerVehicle.speed + "km/h";
    }
}

/*
 * Runs the cycle of mission offers. A coroutine timer waits, then ProcessMission picks the next
 * entry from a shuffled list and shows an alert with a countdown. Accepting places any accident
 * target and pauses the game behind a loading view; StartMission resumes play, runs the
 * type-specific setup and starts an optional time limit. Update, robber collisions and the public
 * win methods end a mission through OnWin or Lose, which show the result screen. FinishMission
 * then restores the car, removes mission objects, fires the end listeners and restarts the offer
 * timer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class MissionController : MonoBehaviour
{
	[SerializeField] private MissionAlertView _missionAlertView;
	[SerializeField] private MissionDashboardView _missionDashboardView;
	[SerializeField] private MissionLoadingView _missionLoadingView;
	[SerializeField] private MissionCompletedView _missionCompletedView;
	[SerializeField] private AccidentMissionsManager _accidentMissionsManager;
	[SerializeField] private EscortMissionsManager _escortMissionsManager;
    [SerializeField] private CheckpointsMissionManager _checkpointsMissionManager;
	[SerializeField] private GameObject _mainUI;
	/// <summary>
	/// Mission pool that the two index arrays below select from by position, so it must hold at
	/// least as many entries as their highest index, 11, plus one.
	/// </summary>
	[SerializeField] private Mission[] _missions;

	private Transform _missionTargetTransform;
	private Action<Mission> _onMissionStart;
	private Action _onMissionEnd;
	private Action _onMissionDeclined;
	private Mission _currentMission;
	/// <summary>
	/// Offer order built by CreateMissionsToDo; _currentMissionIndex walks it and wraps to the
	/// start.
	/// </summary>
	private List<Mission> _missionsToDo = new List<Mission>();
	private float _collisionTotalSecond;
	/// <summary>
	/// Delay before the next offer: 20 seconds only for the first offer after Start, since
	/// ProcessMission raises it to _missionAlertMaxWaitTime for every later wait.
	/// </summary>
	private float _missionAlertWaitTime = 20;
	private float _missionAlertMaxWaitTime = 60;
	/// <summary>
	/// Seconds left on the alert countdown; alertWaitingTimer counts it down and
	/// HideMissionAlertView resets it to 20.
	/// </summary>
	private int _alertWaitingSeconds = 20;
    /// <summary>
    /// Distance within which Update turns on the siren once per mission.
    /// </summary>
    private int _nearTargetDistance = 70;
	private int _currentMissionIndex;
	/// <summary>
	/// Seconds the accident preparation added to the current mission's duration, kept so
	/// FinishMission subtracts exactly that amount.
	/// </summary>
	private int _durationBonus;
	private int _missionsCount = 4;
	/// <summary>
	/// CreateMissionsToDo puts all five of these indices, in one shuffled order, into every block
	/// of the offer list.
	/// </summary>
	private int[] _differentKindsMissionsIndices = { 0, 2, 3, 4, 9 };
	/// <summary>
	/// Each of these seven indices appears once in the offer list, one per block.
	/// </summary>
	private int[] _sameKindsMissionsIndices = { 1, 5, 6, 7, 8, 10, 11 };
	private bool _isInMission;
	/// <summary>
	/// Set by OnWin; it stops Update's checks and repeat arrest wins, and makes FinishMission show
	/// an interstitial before clearing it.
	/// </summary>
	private bool _isMissionWin;
    /// <summary>
    /// Lets the near-target siren check in Update run once per mission; StartMission clears it.
    /// </summary>
    private bool _isTargetNearProcessed;
	/// <summary>
	/// True while an alert countdown is running; OnMissionDecline does nothing without it.
	/// </summary>
	private bool _isMissionAlerted;

    public bool IsInMission { get { return _isInMission; } }
    /// <summary>
    /// True between accepting and starting a mission, and while a win or loss result is shown.
    /// </summary>
    public bool HasActiveMissionScreen { get { return _missionLoadingView.IsVisible || _missionCompletedView.IsVisible; } }

    public void SubscribeToOnMissionStarted(Action<Mission> onMisisonStart)
    {
        _onMissionStart += onMisisonStart;
    }
	public void SubscribeToOnMissionEnd(Action onMisisonEnd)
	{
        _onMissionEnd += onMisisonEnd;
    }
	public void SubscribeToOnMissionDeclined(Action onMissionDeclined)
	{
        _onMissionDeclined += onMissionDeclined;
    }
    public void SetMissionTargetTransform(Transform missionTargetTransform)
    {
        _missionTargetTransform = missionTargetTransform;
        _missionDashboardView.SetMissionTargetTransform(_missionTargetTransform);
    }
    public float GetMissionTargetDistanceFromPlayer()
    {
        // Needs a target set through SetMissionTargetTransform; measures straight-line distance to
        // the player car.
        return Vector3.Distance(_missionTargetTransform.position, Singleton<GameController>.Instance.PlayerController.CarPosition);
    }
	/// <summary>
	/// The index was already moved past the last offer by PrepareNextMissionIndex; this advances it
	/// once more and offers at once, without waiting for the timer. ProcessMission wraps it if it
	/// passes the end.
	/// </summary>
	public void SkipMission()
    {
        _currentMissionIndex++;
        ProcessMission();
    }

	private void Start()
    {
        // The first offer comes after _missionAlertWaitTime, 20 seconds.
        StartMissionTimer();
	}

    /// <summary>
    /// Stopping first keeps only one offer timer alive; the string form is needed because
    /// StopCoroutine by name only stops coroutines started by that name.
    /// </summary>
    private void StartMissionTimer()
    {
		StopCoroutine("missionTimer");
        StartCoroutine("missionTimer");
    }

    private IEnumerator missionTimer()
	{
		yield return new WaitForSeconds(_missionAlertWaitTime);
        ProcessMission();
	}

	/// <summary>
	/// Builds the list when it is empty, then takes the mission at the current index. Arrest offers
	/// wait for the AI callback; every other type alerts immediately.
	/// </summary>
	private void ProcessMission()
	{
		_missionAlertWaitTime = _missionAlertMaxWaitTime;
		if (_missionsToDo.Count == 0) { CreateMissionsToDo(); }
        // The index can be past the end after SkipMission, so it wraps to 0.
        if (_currentMissionIndex >= _missionsToDo.Count) { _currentMissionIndex = 0; }
        _currentMission = _missionsToDo[_currentMissionIndex];
        if (_currentMission.IsArrest)
        {
            Singleton<GameController>.Instance.AiController.AddRobberAiCarToSceneRelativeToPlayer();
            // Arrest offers wait until the robber car reaches the player; the handler is assigned,
            // so one robber raises one alert.
            Singleton<GameController>.Instance.AiController.OnRobberReachedPlayer = AlertMissionWithCounter;
        }
        else
        {
            AlertMissionWithCounter();
        }
	}

    /// <summary>
    /// After this, _currentMission is still the offered mission while the index already names the
    /// next one.
    /// </summary>
    private void AlertMissionWithCounter()
    {
        _missionAlertView.Alert(_currentMission);
        StartCoroutine("alertWaitingTimer");
        PrepareNextMissionIndex();
    }

    /// <summary>
    /// Wraps after the last entry, e.g. with 42 entries index 41 becomes 0.
    /// </summary>
    private void PrepareNextMissionIndex()
    {
        _currentMissionIndex++;
        if (_currentMissionIndex >= _missionsToDo.Count) { _currentMissionIndex = 0; }
    }

	/// <summary>
	/// Builds one block per same-kind index: the five shuffled different-kind missions, with the
	/// same-kind mission inserted before position randomIndex, or appended when randomIndex has
	/// reached 5. That gives 7 blocks of 6, 42 entries. The insert position moves right by one each
	/// block and falls back to 2 after an append; starting at 3 the positions run 3, 4, appended,
	/// 2, 3, 4, appended. Entries are added to the existing list, so ProcessMission only calls this
	/// when it is empty.
	/// </summary>
	private void CreateMissionsToDo()
	{
		List<int> differentKindsMissions = _differentKindsMissionsIndices.ToList();
        List<int> sameKindsMissions = _sameKindsMissionsIndices.ToList();
		differentKindsMissions.Shuffle();
		sameKindsMissions.Shuffle();
		int randomIndex = UnityEngine.Random.Range(0, differentKindsMissions.Count);
		for (var i = 0; i < sameKindsMissions.Count; i++)
		{
			for(var j = 0; j < differentKindsMissions.Count; j++)
			{
				if (j ==  randomIndex) { _missionsToDo.Add(_missions[sameKindsMissions[i]]); }
				_missionsToDo.Add(_missions[differentKindsMissions[j]]);
			}
			if (randomIndex >= differentKindsMissions.Count) { randomIndex = 2; _missionsToDo.Add(_missions[sameKindsMissions[i]]); }
			else { randomIndex++; }
		}
	}

    /// <summary>
    /// Shows 20 down to 0 at one-second steps, about 21 seconds in all. It then treats the offer as
    /// declined: the decline listeners fire, FinishMission resets state and restarts the offer
    /// timer, and the alert is hidden.
    /// </summary>
    private IEnumerator alertWaitingTimer()
    {
        _isMissionAlerted = true;
        while (_alertWaitingSeconds >= 0)
        {
            yield return new WaitForSeconds(1.0f);
            _missionAlertView.SetWaitTime(_alertWaitingSeconds);
            _alertWaitingSeconds--;
        }
        _isMissionAlerted = false;
        _onMissionDeclined();
        FinishMission();
        HideMissionAlertView();
    }

    /// <summary>
    /// Hiding the alert also stops its countdown. Accident preparation runs before the loading view
    /// gets the mission, so the view sees the extended duration; the game stays paused until
    /// StartMission or AbortMission.
    /// </summary>
    public void OnMissionAccept()
    {
		HideMissionAlertView();
		PrepareMisssionByType();
		_missionLoadingView.Show();
		_missionLoadingView.SetMission(_currentMission);
        Singleton<GameController>.Instance.PauseGame();
    }
    
	private void PrepareMisssionByType()
	{
		switch (_currentMission.type)
		{
			case MissionType.CAR_ACCIDENT: PrepareCarAccidentMission(); break;
			case MissionType.PLANE_ACCIDENT: PreparePlaneAccidentMission(); break;
		}
	}

    /// <summary>
    /// FinishMission subtracts any accident time bonus and resumes the game paused by
    /// OnMissionAccept.
    /// </summary>
    public void AbortMission()
    {
		_missionLoadingView.Hide();
        _onMissionDeclined();
        FinishMission();
    }
    
	/// <summary>
	/// Arrest and escort targets are set here through StartMissionByType, while accident targets
	/// were already set on accept.
	/// </summary>
	public void StartMission()
    {
		_isInMission = true;
        _isTargetNearProcessed = false;
		_missionLoadingView.Hide();
		_onMissionStart(_currentMission);
        _missionDashboardView.SetupForMission(_currentMission);
        _missionDashboardView.Show();
        Singleton<GameController>.Instance.ResumeGame();
        if (_currentMission.durationInSeconds > 0)
        {
            StartCoroutine("missionTimeCountdown");
        }
        StartMissionByType();
        GoogleAnalytics.Instance.LogEvent("Game", "Started Mission", "Mission Type : " + _currentMission.type, 0);
    }
    
	/// <summary>
	/// Re-reads durationInSeconds each second and shows duration minus elapsed seconds; e.g. 90
	/// reaches 0 after 90 ticks and calls Lose. OnWin, Lose and FinishMission stop it by name.
	/// </summary>
	private IEnumerator missionTimeCountdown()
    {
        double deltaMissionSeconds = _currentMission.durationInSeconds;
        _missionDashboardView.SetMissionTime(deltaMissionSeconds);
        double seconds = 0;
        WaitForSeconds secs = new WaitForSeconds(1);
        while (deltaMissionSeconds > 0)
        {
            yield return secs;
            seconds += 1;
            deltaMissionSeconds = _currentMission.durationInSeconds - seconds;
            _missionDashboardView.SetMissionTime(deltaMissionSeconds);
        }
        Lose();
    }
    
	private void StartMissionByType()
	{
        switch (_currentMission.type)
        {
            case MissionType.ARREST:   
				StartArrestMission(); 
				break;
            case MissionType.ESCORT: 
				StartEscortMission(); 
				break;
			case MissionType.SPEED_TRAINING:
                // Raises the top speed to at least 200 for speed training; FinishMission later
                // sets it back from the car's Speed stat.
                if (RCC_SceneManager.Instance.activePlayerVehicle.maxspeed < 200)
                {
                    RCC_SceneManager.Instance.activePlayerVehicle.maxspeed = 200;
                }
				break;
            case MissionType.AMBULANCE_ESCORT_WITH_CAR_ACCIDENT:
                StartEscortMission();
                // StartEscortMission must run first so CurrentEscortLastPoint belongs to this
                // escort; the accident goes 0.3 above that point.
                Vector3 carAccidentPosition = _escortMissionsManager.CurrentEscortLastPoint.position;
                carAccidentPosition.y += 0.3f;
                _accidentMissionsManager.CreateCarAccident(carAccidentPosition);
                break;
            case MissionType.AMBULANCE_ESCORT_WITH_PLANE_ACCIDENT:
                StartEscortMission();
                Vector3 planeAccidentPosition = _escortMissionsManager.CurrentEscortLastPoint.position;
                planeAccidentPosition.y += 0.3f;
                _accidentMissionsManager.CreatePlaneAccident(planeAccidentPosition);
                break;
            case MissionType.FIRE_ESCORT:
                StartEscortMission();
                Vector3 firePosition = _escortMissionsManager.CurrentEscortLastPoint.position;
                // A large fire goes at the escort's last point; RemoveMissionObjects clears it.
                Singleton<GameController>.Instance.FireController.CreateLargeFireOnPosition(firePosition, 10f);
                break;
            case MissionType.ARMY_ESCORT:
                StartEscortMission();
                break;
            case MissionType.CHECKPOINTS_TRAINING:
                _checkpointsMissionManager.StartMission();
                break;
            case MissionType.BANK_TRUCK_ESCORT:
                StartEscortMission();
                break;
            case MissionType.SWAT_ESCORT:
                StartEscortMission();
                break;
            default: break;
        }
	}
	
	private void StartArrestMission()
	{
        SetMissionTargetTransform(Singleton<GameController>.Instance.AiController.CurrentCarController.transform);
	}
    
	/// <summary>
	/// Adds one second per whole 25 units of distance, rounded up to the next multiple of 10. At
	/// 640 units, 640 / 25 = 25 and 25 % 10 = 5, so 5 more gives 30. At 500 units, 20 becomes 30,
	/// because an exact multiple still gets 10 added.
	/// </summary>
	private void PrepareCarAccidentMission()
	{
		Transform carAccidentTransform = _accidentMissionsManager.CreateCarAccident();
        SetMissionTargetTransform(carAccidentTransform);
        float diff = Vector3.Distance(Singleton<GameController>.Instance.PlayerController.CarPosition, carAccidentTransform.position);
        int delta = (int)diff / 25;
        int remainder = 10 - delta % 10;
        delta += remainder;
        // This adds to the mission's stored duration; FinishMission takes it back.
        _durationBonus = delta;
        _currentMission.durationInSeconds += delta;
    }
    
	/// <summary>
	/// Same distance-based time bonus as PrepareCarAccidentMission, for a plane accident target.
	/// </summary>
	private void PreparePlaneAccidentMission()
	{
		Transform planeAccidentTransform = _accidentMissionsManager.CreatePlaneAccident();
        SetMissionTargetTransform(planeAccidentTransform);
        float diff = Vector3.Distance(Singleton<GameController>.Instance.PlayerController.CarPosition, planeAccidentTransform.position);
        int delta = (int)diff / 25;
        int remainder = 10 - delta % 10;
        delta += remainder;
        _durationBonus = delta;
        _currentMission.durationInSeconds += delta;
    }
    
	/// <summary>
	/// The escort car becomes the target, so Update's escort check loses the mission once the
	/// player is farther than winTarget from it.
	/// </summary>
	private void StartEscortMission()
	{
        Singleton<GameController>.Instance.PlayerController.TurnOnSiren();
        TrafficLaneManager.Instance.DespawnAllTraffic();
		_escortMissionsManager.CreateEscortMissionWithType(_currentMission.type);
        SetMissionTargetTransform(_escortMissionsManager.CurrentCarController.transform);
    }

	/// <summary>
	/// Fires the decline listeners and restarts the offer timer, but does not run FinishMission,
	/// unlike the countdown expiry.
	/// </summary>
	public void OnMissionDecline()
	{
		if (!_isMissionAlerted) { return; }
		_onMissionDeclined();
		HideMissionAlertView();
        StartMissionTimer();
	}
	
	/// <summary>
	/// The countdown is stopped by name before resetting, so a hidden alert cannot still run the
	/// timeout path.
	/// </summary>
	private void HideMissionAlertView()
	{
		StopCoroutine("alertWaitingTimer");
        _alertWaitingSeconds = 20;
		_missionAlertView.Hide();
	}

	/// <summary>
	/// Adds this frame's deltaTime on each call; progress is the total modulo 60 divided by
	/// winTarget. With winTarget 5, the arrest wins once more than 5 seconds have added up. The
	/// total resets only in FinishMission.
	/// </summary>
	public void OnCollisionWithRobber()
	{
        if (!_isInMission) { return; }
		_collisionTotalSecond += Time.deltaTime;
		float fillAmount = _collisionTotalSecond % 60;
		_missionDashboardView.SetMissionStatusImageValue(fillAmount / _currentMission.winTarget);
		if ((fillAmount > _currentMission.winTarget) && !_isMissionWin) { ArrestMissionWin(); }
	}

	/// <summary>
	/// Stops the robber car with the engine off, brake torque and full handbrake before the win
	/// screen.
	/// </summary>
	private void ArrestMissionWin()
	{
		Singleton<GameController>.Instance.AiController.CurrentCarController.SetEngine(false);
        Singleton<GameController>.Instance.AiController.CurrentCarController.brakeTorque = 2000;
        Singleton<GameController>.Instance.AiController.CurrentCarController.handbrakeInput = 1;
		OnWin();
	}
    
	private void AccidentMissionWin()
	{
		OnWin();
    }
    
	public void EscortMissionWin()
	{
        Singleton<GameController>.Instance.PlayerController.BrakeCarImmediately();
		OnWin();
    }
    
	private void TrainingMissionWin()
	{
		OnWin();
    }

    public void CheckpointsMissionWin()
    {
        OnWin();
    }
    
	/// <summary>
	/// Stops the time limit first so it cannot call Lose after a win. The reward serves both as
	/// rank points and as money added to the player data.
	/// </summary>
	private void OnWin()
    {
		StopCoroutine("missionTimeCountdown");
        _isMissionWin = true;
        Singleton<GameController>.Instance.PauseGame();
        ShowMissionCompletedUI();
		int earnedPoints = _currentMission.reward;
        Singleton<GameController>.Instance.RankController.AddPoints(earnedPoints);
        _missionCompletedView.ShowMissionWinTextPanel();
        _missionCompletedView.ShowMoneyPanel();
        _missionCompletedView.ShowMissionRewardDetailsPanel();
        _missionCompletedView.SetMissionTypeName(_currentMission.name);
        _missionCompletedView.SetRewardMoneyText(_currentMission.reward);
        _missionCompletedView.AddMoney(_currentMission.reward);
        _missionCompletedView.SetWinPoints(earnedPoints);
        _missionCompletedView.SetWinRankImage();
        _missionCompletedView.SetWinCurrentRankImage();
        _missionCompletedView.SetWinNextRankImage();
		Singleton<Game>.Instance.PlayerData.Money += _currentMission.reward;
		Singleton<Game>.Instance.PlayerData.MissionsCompleted++;
		Singleton<GameController>.Instance.CheckForNewCarAndNotify();
        Singleton<Game>.Instance.PlayerData.IsFreeMission = false;
        GoogleAnalytics.Instance.LogEvent("Game", "Mission Win", "Mission Type : " + _currentMission.type + ", Reward : " + _currentMission.reward, 0);
	}
	
	/// <summary>
	/// Does not call FinishMission; mission state stays until FinishMission runs later.
	/// </summary>
	public void Lose()
	{
		StopCoroutine("missionTimeCountdown");
        Singleton<GameController>.Instance.PauseGame();
		ShowMissionCompletedUI();
        _missionCompletedView.ShowMissionFailedTextPanel();
        _missionCompletedView.ShowMissionFailedDetailsPanel();
        _missionCompletedView.SetFailedInfoText(_currentMission.failedText);
        _missionCompletedView.SetFailedRankImage();
        GoogleAnalytics.Instance.LogEvent("Game", "Mission Lose", "Mission Type : " + _currentMission.type, 0);
    }

    /// <summary>
    /// Lose writes the mission's failed text, so the warning must be set after it. The action is
    /// checked for null only when the continue button runs it.
    /// </summary>
    public void LoseWithWarningAndAction(string warning, Action action)
    {
        if (!_isInMission) { return; }
        Lose();
        _missionCompletedView.SetFailedInfoText(warning);
        _missionCompletedView.AddFailedContinueButtonAction(() => { if (action != null) { action(); } });
    }
	
	/// <summary>
	/// Runs when an offer times out, on abort, and publicly after results. It resets top speed to
	/// 3.6 times the Car Speed stat, the value InitCar set, undoes the time bonus and restarts the
	/// offer timer, which now waits _missionAlertMaxWaitTime.
	/// </summary>
	public void FinishMission()
    {
		RCC_SceneManager.Instance.activePlayerVehicle.maxspeed = 3.6f * RCC_SceneManager.Instance.activePlayerVehicle.GetComponent<Car>().Speed;
		_collisionTotalSecond = 0;
		_missionDashboardView.Hide();
		_currentMission.Clear();
		_currentMission.durationInSeconds -= _durationBonus;
		_durationBonus = 0;
		_isInMission = false;
		if (_isMissionWin) { AdMob_Manager.Instance.ShowInterstitial(true); _isMissionWin = false; }
		_onMissionEnd();
        _checkpointsMissionManager.CancelMission();
        if(_currentMission.IsAccidentMission || _currentMission.IsAmbulanceMission)
        {
            _accidentMissionsManager.HideMarker();
        }
		ShowMainUI();
        Singleton<GameController>.Instance.ResumeGame();
        RemoveMissionObjects();
        // Both coroutines stop here, including the alert countdown when this runs from its own
        // timeout.
        StopCoroutine("missionTimeCountdown");
        StopCoroutine("alertWaitingTimer");
        StartMissionTimer();
    }

    private void RemoveMissionObjects()
    {
		Singleton<GameController>.Instance.FireController.RemoveAllLargeFires();
        _accidentMissionsManager.RemoveCurrentAccident();
        Singleton<GameController>.Instance.AiController.RemoveAiFromScene();
    }

    private void ShowMainUI()
    {
        _mainUI.SetActive(true);
        _missionCompletedView.Hide();
    }
    
	private void ShowMissionCompletedUI()
    {
        _mainUI.SetActive(false);
        _missionCompletedView.Show();
    }

    private void Update()
    {
        if (!_isInMission) { return; }
        if (!_isTargetNearProcessed && _missionTargetTransform != null && GetMissionTargetDistanceFromPlayer() <= _nearTargetDistance)
        {
            if (_currentMission.type != MissionType.CHECKPOINTS_TRAINING)
            {
                Singleton<GameController>.Instance.PlayerController.TurnOnSiren();
            }
            _isTargetNearProcessed = true;
        }
		// After a win or a loss the checks stop until FinishMission hides the result screen.
		if (!_isMissionWin && !_missionCompletedView.IsVisible)
        {
            // Win or lose rules by kind: speed at least winTarget, accident target within
            // winTarget, or escort car farther than winTarget.
            if (_currentMission.IsSpeedTraining && RCC_SceneManager.Instance.activePlayerVehicle.speed >= _currentMission.winTarget)
            {
				TrainingMissionWin();
            }
            if (_currentMission.IsAccidentMission && GetMissionTargetDistanceFromPlayer() <= _currentMission.winTarget)
            {
				AccidentMissionWin();
            }
            if (_currentMission.IsEscort && GetMissionTargetDistanceFromPlayer() > _currentMission.winTarget)
            {
				Lose();
            }
		}
    }
}

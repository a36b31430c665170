/*
 * Coordinates a driving scene's controllers. Start hands the player's car to the camera, traffic
 * and minimap, subscribes handlers to mission, fall-in-water and empty-fuel events, and applies
 * the saved control mode and graphics quality. When a mission starts or ends, the fuel, rank,
 * minimap, population and bonus displays switch between mission and free-roam states. Pausing sets
 * Time.timeScale to 0 and mutes sound, and resuming does nothing while the pause view, a popup or
 * a mission screen is showing. Deferred popups (an affordable new car, a garage reminder) run as
 * coroutines that wait until play is uninterrupted and then offer to load the garage.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Derives from Singleton&lt;GameController&gt;, so other scripts can reach it and, through the
/// getters below, its controllers.
/// </summary>
public class GameController : Singleton<GameController> {

    #region Variables
    // Constants
    private const string FALL_IN_WATER_WARNING_TEXT = "Don't fall in the water!";

    // SerializeFields
    [SerializeField] private TrafficController _trafficController;
    [SerializeField] private PopulationController _populationController;
    [SerializeField] private PlayerController _playerController;
    [SerializeField] private AIController _aiController;
    [SerializeField] private MiniMapController _miniMapController;
    [SerializeField] private MissionController _missionController;
    [SerializeField] private FireController _fireController;
    [SerializeField] private CarDashboardController _carDashboardController;
    [SerializeField] private SoundsController _soundsController;
    [SerializeField] private RankController _rankController;
    [SerializeField] private BonusController _bonusController;

    [SerializeField] private RCC_Camera _rccCamera;
    [SerializeField] private RCC_MobileButtons _rccMobileButtonsController;

    [SerializeField] private PauseView _pauseView;
    [SerializeField] private RefuelView _refuelView;

    [SerializeField] private Camera _camera;
    [SerializeField] private Terrain _terrain;

    [SerializeField] private Car[] _cars;

    // Private
    private Mission _currentMission;
    private float _startTimeSeconds;
    /// <summary>
    /// True means a new fall can be handled. It is cleared while a fall is being processed and set
    /// again once the respawn is arranged.
    /// </summary>
    private bool _isFallInWaterProcessed = true;
    /// <summary>
    /// Set by OnFuelEmpty and cleared by GoFromRefuel. While it is true, water handling and both
    /// deferred popups stay on hold.
    /// </summary>
    private bool _isFuelEmpty;
    /// <summary>
    /// Makes the garage reminder fire at most once for this controller's lifetime.
    /// </summary>
    private bool _isGoToGarageAlerted;
    /// <summary>
    /// Blocks repeat handling of a civilian hit until its popup is dismissed.
    /// </summary>
    private bool _touchedPeople;
    private float priorMissionWaitTime = 30f;

    // Bonuses
    private int _enoughMoneyForCarIndex = -1;
    private float _playerCarLastSpeed;
    private float _aiCarLastSpeed;
    #endregion

    #region Getters / Setters
    public RankController RankController
    {
        get
        {
            return _rankController;
        }
    }

    public SoundsController SoundsController
    {
        get
        {
            return _soundsController;
        }
    }

    public PlayerController PlayerController
    {
        get
        {
            return _playerController;
        }
    }

    public AIController AiController
    {
        get
        {
            return _aiController;
        }
    }

    public MissionController MissionController
    {
        get
        {
            return _missionController;
        }
    }

    public FireController FireController
    {
        get
        {
            return _fireController;
        }
    }

    public PopulationController PopulationController
    {
        get
        {
            return _populationController;
        }
    }

    /// <summary>
    /// Mission state is owned by the mission controller and read from it each time.
    /// </summary>
    private bool _isInMission
    {
        get
        {
            return _missionController.IsInMission;
        }
    }

    /// <summary>
    /// Refuelling is defined as the refuel view being visible.
    /// </summary>
    public bool IsRefuelling
    {
        get
        {
            return _refuelView.IsVisible;
        }
    }

    /// <summary>
    /// True from the start of AnimateCameraToTransform until its final tween completes.
    /// </summary>
    public bool IsCameraAnimating { get; set; }
    #endregion

    #region Unity Methods
    private void Start()
    {
        // Scene start time, used by ShowGoToGaragePopupIfNeeded to measure play time.
        _startTimeSeconds = Time.time;

        _playerController.SetupCar();
        // Robber collisions go straight to the mission controller without passing through this
        // class.
        _playerController.SubscribeToOnCollisionWithRobber(_missionController.OnCollisionWithRobber);
        _playerController.SubscribeToOnFallInWater(OnFallInWater);
        _missionController.SubscribeToOnMissionStarted(OnMissionStarted);
        _missionController.SubscribeToOnMissionEnd(OnMissionEnd);
        _missionController.SubscribeToOnMissionDeclined(OnMissionDeclined);

        _carDashboardController.Setup();
        _carDashboardController.SubscribeToOnFuelEmpty(OnFuelEmpty);

        // Reads the player's car controller and transform, so it follows SetupCar.
        SetupConnectionsWithPlayer();
        SetControlMode();

        SetupQuality();

        // Records the starting affordable-car index. Because this is the first call, no popup
        // appears.
        CheckForNewCarAndNotify();
    }
    #endregion

    #region Public Methods
    public void GoToMenu()
    {
        // Marking the garage as visited stops the play-time garage reminder in later scenes.
        Singleton<Game>.Instance.AlreadyBeenInGarage = true;
        // Restores the time scale before the scene change, unless another popup or mission screen
        // still blocks ResumeGame.
        HidePausePanel();
        AdMob_Manager.Instance.HideBanner(false);
        Singleton<LoadingController>.Instance.LoadMenuAndGarage(false);
    }

    public void GoToGarage()
    {
        Singleton<Game>.Instance.AlreadyBeenInGarage = true;
        HidePausePanel();
        AdMob_Manager.Instance.HideBanner(false);
        // Identical to GoToMenu except that it passes true, which makes the lobby open directly on
        // the garage.
        Singleton<LoadingController>.Instance.LoadMenuAndGarage(true);
    }

    public void Respawn()
    {
        HidePausePanel();

        // During a mission, respawning means finishing the mission instead of relocating the car.
        if (_isInMission)
        {
            _missionController.FinishMission();
            return;
        }

        _playerController.RandomPositionRespawn();
    }

    /// <summary>
    /// Refills fuel on both the dashboard and the car, restarts the engine and unmutes sound, then
    /// hides the banner and shows an interstitial ad.
    /// </summary>
    public void GoFromRefuel()
    {
        _carDashboardController.FillFuel();
        _refuelView.Hide();
        _playerController.FillFuel();
        _playerController.CarController.SetEngine(true);
        // Clearing this releases processFallInWater and the popup coroutines that are waiting on
        // an empty tank.
        _isFuelEmpty = false;
        Singleton<Game>.Instance.UnMuteSounds();
        AdMob_Manager.Instance.HideBanner(false);
        AdMob_Manager.Instance.ShowInterstitial(true);
    }

    public void ShowPausePanel()
    {
        _pauseView.Show();
        PauseGame();
    }

    public void HidePausePanel()
    {
        _pauseView.Hide();
        ResumeGame();
    }

    public void PauseGame()
    {
        // With timeScale 0, scaled-time waits such as WaitForSeconds stop advancing until play
        // resumes.
        Time.timeScale = 0;
        Singleton<Game>.Instance.MuteSounds();
    }

    public void ResumeGame()
    {
        // Any remaining blocking overlay keeps the game paused, so closing one overlay does not
        // resume play underneath another.
        if (_pauseView.IsVisible || Singleton<PopupsManager>.Instance.HasActivePopup || _missionController.HasActiveMissionScreen)
        {
            return;
        }
        Time.timeScale = 1;
        Singleton<Game>.Instance.UnMuteSounds();
    }

    public void SelectControlMode(int mode)
    {
        // The integer is cast to ControlMode and saved in player data before being applied.
        Singleton<Game>.Instance.PlayerData.ControlMode = (ControlMode)mode;
        SetControlMode();
    }

    #region Bonuses
    public void GetBonus(int id)
    {
        // Records the collected id, adds $500 and increments the found count shown in the popup.
        Singleton<Game>.Instance.PlayerData.AddGottenBonunsId(id);
        Singleton<Game>.Instance.PlayerData.Money += 500;
        Singleton<Game>.Instance.PlayerData.BonusFound += 1;

        Singleton<PopupsManager>.Instance.ShowPopupWithParams(
            "You've found " + Singleton<Game>.Instance.PlayerData.BonusFound + " out of " + Singleton<Game>.Instance.BonusCount + " collectibles!\nYou got $500!",
            "Ok",
            () => { Singleton<PopupsManager>.Instance.HidePopup(); CheckForNewCarAndNotify(); }
            );

        GoogleAnalytics.Instance.LogEvent("Game", "Collectible found", "Collectible " + Singleton<Game>.Instance.PlayerData.BonusFound + " from " + Singleton<Game>.Instance.BonusCount + ", Id : " + id, 0);
    }

    /// <summary>
    /// Finds the last index in _cars whose car is unbought and costs strictly less than current
    /// money, or 0 if none qualifies. A new car popup starts only when that index differs from the
    /// recorded one. Example: with unbought cars priced 1000 at index 1 and 5000 at index 2, money
    /// of 1200 yields 1, and raising it to 6000 yields 2, so the popup coroutine starts.
    /// </summary>
    public void CheckForNewCarAndNotify()
    {
        int maxPriceCarIndex = 0;
        for (int i = 0; i < _cars.Length; i++)
        {
            Car car = _cars[i];
            if (!car.IsBought && Singleton<Game>.Instance.PlayerData.Money > car.Price)
            {
                maxPriceCarIndex = i;
            }
        }

        if (_enoughMoneyForCarIndex == -1)
        {
            _enoughMoneyForCarIndex = maxPriceCarIndex;
        }
        else if (_enoughMoneyForCarIndex != maxPriceCarIndex)
        {
            _enoughMoneyForCarIndex = maxPriceCarIndex;

            // Started by name string, so renaming showNewCarPopup would break this call.
            StartCoroutine("showNewCarPopup");
        }
    }
    #endregion

    /// <summary>
    /// Slows time to 0.4 and zooms the field of view to 30 over 1 second while the camera turns to
    /// face the target for 0.5 seconds, re-aiming on each update so it follows the target as it
    /// moves. When the look finishes, the camera rotates back to its earlier pitch and roll with
    /// the car's current yaw and the field of view returns to its saved value. Then time scale
    /// returns to 1, afterEnd runs and the flag clears. DOTween durations are in scaled time here,
    /// so a 0.5 second tween takes 1.25 real seconds at 0.4.
    /// </summary>
    public void AnimateCameraToTransform(Transform lookTransform, Action afterEnd)
    {
        IsCameraAnimating = true;
        Time.timeScale = 0.4f;
        // Saved so the final tween can restore the original zoom.
        float cameraFieldOfView = Camera.main.fieldOfView;
        Transform cameraTransform = _rccCamera.GetComponent<Transform>();
        Vector3 cameraLastRotation = cameraTransform.rotation.eulerAngles;
        cameraTransform.DOLookAt(lookTransform.position, 0.5f, AxisConstraint.None).OnUpdate(() => cameraTransform.DOLookAt(lookTransform.position, 0.1f, AxisConstraint.None)).OnComplete(() => {
            cameraTransform.DORotate(new Vector3(cameraLastRotation.x, PlayerController.CarTransform.rotation.eulerAngles.y, cameraLastRotation.z), 0.5f);
            DOTween.To(() => Camera.main.fieldOfView, x => Camera.main.fieldOfView = x, cameraFieldOfView, 0.5f).OnComplete(() =>
            {
                Time.timeScale = 1;

                if (afterEnd != null)
                {
                    afterEnd();
                }

                IsCameraAnimating = false;
            });
        });
        // Zoom-in tween that runs alongside the look-at tween rather than after it.
        DOTween.To(() => Camera.main.fieldOfView, x => Camera.main.fieldOfView = x, 30, 1);
    }

    /// <summary>
    /// Handles a hit on civilians once per incident. It declines any mission, shows a warning, and
    /// on Ok respawns the player and re-arms the guard.
    /// </summary>
    public void HandleTuchingPeople()
    {
        if (_touchedPeople)
        {
            return;
        }

        _touchedPeople = true;
        _missionController.OnMissionDecline();
        Singleton<PopupsManager>.Instance.ShowPopupWithParams("Police are supposed to protect civilians and uphold the law. Do not drive recklessly.", "Ok", () => {
            _playerController.RandomPositionRespawn();
            Singleton<PopupsManager>.Instance.HidePopup();
            _touchedPeople = false;
        });
    }
    #endregion

    #region Private Methods
    private void SetControlMode()
    {
        // The enum value goes to the mobile buttons as an int, and the pause view is then updated
        // to mark the chosen mode.
        _rccMobileButtonsController.SetMobileController((int)Singleton<Game>.Instance.PlayerData.ControlMode);
        _pauseView.SetModeSelected();
    }

    private void SetupQuality()
    {
        // LOW hides trees and foliage, coarsens the terrain heightmap and pulls the far clip plane
        // in to 250. MEDIUM and HIGH share fine terrain settings and differ only in far clip (450
        // vs 500). Any other value leaves the scene's own settings.
        switch (Singleton<Game>.Instance.PlayerData.GraphicsQuality)
        {
            case GraphicsQuality.LOW:
                _terrain.drawTreesAndFoliage = false;
                _terrain.heightmapPixelError = 10;
                _terrain.basemapDistance = 50;
                _camera.farClipPlane = 250;
                break;
            case GraphicsQuality.MEDIUM:
                _terrain.heightmapPixelError = 1;
                _terrain.basemapDistance = 200;
                _camera.farClipPlane = 450;
                break;
            case GraphicsQuality.HIGH:
                _terrain.heightmapPixelError = 1;
                _terrain.basemapDistance = 200;
                _camera.farClipPlane = 500;
                break;
        }
    }

    /// <summary>
    /// Stores the mission for OnMissionEnd and pauses fuel use, then replaces free-roam elements
    /// (minimap, population, bonuses) with the mission map button.
    /// </summary>
    private void OnMissionStarted(Mission mission)
    {
        _miniMapController.Hide();

        _currentMission = mission;
        _carDashboardController.StopFuelConsumption();
        _pauseView.SetRespawnButtonTextForMission();

        ChangeViewsForMission();

        _populationController.DisablePopulation();
        _miniMapController.ShowMapButton();
        _bonusController.HideAllBonuses();
    }

    private void ChangeViewsForMission()
    {
        _carDashboardController.HideFuelPanel();
        _rankController.HideView();
    }

    /// <summary>
    /// Reverses OnMissionStarted, turns off the siren and rebuilds traffic when the mission was an
    /// escort. It then checks whether the garage reminder is due.
    /// </summary>
    private void OnMissionEnd()
    {
        ChangeViewsForGame();

        _pauseView.SetRespawnButtonText();
        _miniMapController.Show();
        _playerController.TurnOffSiren();
        _carDashboardController.UseFuelConsumption();
        // Traffic is rebuilt only after escort missions, which despawned it.
        if (_currentMission != null && _currentMission.IsEscort)
        {
            _trafficController.SetupTraffic();
        }
        _populationController.EnablePopulation();
        _miniMapController.HideMapButton();
        _bonusController.ShowAllBonuses();
        ShowGoToGaragePopupIfNeeded();
    }

    private void ChangeViewsForGame()
    {
        _carDashboardController.ShowFuelPanel();
        _rankController.ShowView();
    }

    private void OnMissionDeclined()
    {
        // Removes the AI through GameUtils.WaitFor rather than at once. A decline can also trigger
        // the garage reminder.
        StartCoroutine(GameUtils.WaitFor(5, _aiController.RemoveAiFromScene));
        ShowGoToGaragePopupIfNeeded();
    }

    private void SetupConnectionsWithPlayer()
    {
        // The camera follows the player's car controller, and the traffic and minimap track its
        // transform.
        _rccCamera.playerCar = _playerController.CarController;

        _trafficController.PlayerTransform = _playerController.CarTransform;
        _trafficController.SetupTraffic();

        _miniMapController.SetPlayerTransform(_playerController.CarTransform);
    }

    /// <summary>
    /// Stops the car at once, shows the refuel view with a banner ad and mutes sound until
    /// GoFromRefuel runs.
    /// </summary>
    private void OnFuelEmpty()
    {
        AdMob_Manager.Instance.LoadPositionedBanner(true);

        _playerController.BrakeCarImmediately();
        _refuelView.Show();
        Singleton<Game>.Instance.MuteSounds();
        _isFuelEmpty = true;
    }
    #endregion

    #region Popups
    /// <summary>
    /// Does nothing once the player has visited the garage or the reminder has already been
    /// scheduled in this scene.
    /// </summary>
    private void ShowGoToGaragePopupIfNeeded()
    {
        if (Singleton<Game>.Instance.AlreadyBeenInGarage || _isGoToGarageAlerted)
        {
            return;
        }

        // Game time since the scene started; 600 s gives 10 minutes, so the reminder fires after
        // ten minutes of play.
        float seconds = Time.time - _startTimeSeconds;
        float minutes = seconds / 60;
        if (minutes >= 10)
        {
            _isGoToGarageAlerted = true;
            StartCoroutine("showGoToGaragePopup"); // using IEnumerator
        }
    }
    #endregion

    #region Handlers
    /// <summary>
    /// Ignores repeated water events while an earlier fall is still being processed.
    /// </summary>
    private void OnFallInWater()
    {
        if (!_isFallInWaterProcessed)
        {
            return;
        }

        _isFallInWaterProcessed = false;
        StartCoroutine(processFallInWater());
    }
    #endregion

    #region Enumerators
    /// <summary>
    /// Waits 1 second of scaled time, then waits for any refuel to finish. In a mission it reports
    /// a loss and passes the respawn as the follow-up action, re-arming at once. Otherwise it
    /// declines the mission and re-arms only after the popup's Ok respawns the player.
    /// </summary>
    private IEnumerator processFallInWater()
    {
        yield return new WaitForSeconds(1);

        while (_isFuelEmpty)
        {
            yield return null;
        }

        if (_isInMission)
        {
            _missionController.LoseWithWarningAndAction(FALL_IN_WATER_WARNING_TEXT, _playerController.RandomPositionRespawn);
            _isFallInWaterProcessed = true;
        }
        else
        {
            _missionController.OnMissionDecline();
            Singleton<PopupsManager>.Instance.ShowPopupWithParams(FALL_IN_WATER_WARNING_TEXT, "Ok", () => {
                Singleton<PopupsManager>.Instance.HidePopup();
                _playerController.RandomPositionRespawn();
                _isFallInWaterProcessed = true;
            });
        }
    }

    private IEnumerator showNewCarPopup()
    {
        // Held until no mission, refuel, mission screen or other popup is active, so the offer
        // doesn't interrupt play.
        while (_isInMission || _isFuelEmpty || _missionController.HasActiveMissionScreen || Singleton<PopupsManager>.Instance.HasActivePopup)
        {
            yield return null;
        }
        // Close has no action. Garage closes the popup and loads the garage scene.
        Singleton<PopupsManager>.Instance.ShowDialogPopupByParams("You have enough money to buy new car", "Close", "Garage", null, () => {
            Singleton<PopupsManager>.Instance.HidePopup();
            GoToGarage();
        });
    }

    private IEnumerator showGoToGaragePopup()
    {
        // Uses the same hold condition as showNewCarPopup, so the reminder waits for uninterrupted
        // play.
        while (_isInMission || _isFuelEmpty || _missionController.HasActiveMissionScreen || Singleton<PopupsManager>.Instance.HasActivePopup)
        {
            yield return null;
        }
        Singleton<PopupsManager>.Instance.ShowDialogPopupByParams("You haven't been in garage for a while. Do you want to go?", "Close", "Garage", null, () => {
            Singleton<PopupsManager>.Instance.HidePopup();
            GoToGarage();
        });
    }
    #endregion
}

/*
 * Runs the garage screen on top of an RCC car-selection component. Once the selection reports its
 * vehicles created, the view's indicator and spec bars are filled. Each next or previous step then
 * refreshes indicators, specs and locked or buyable status. Buying deducts the price and records
 * the car in player data, or opens the shop when money is short. Selecting saves the chosen index
 * and loads the game scene, and actions registered through AddBackToMenuAction run each time the
 * garage returns to the menu.
 */
using System;
using System.Collections;
using UnityEngine;

public class GarageContoller : Singleton<GarageContoller> {

    #region Variables
    [SerializeField] private RCC_CarSelectionExample _rccCarSelection;
    [SerializeField] private GarageView _garageView;
    [SerializeField] private RCC_CameraCarSelection _cameraCarSelection;
    [SerializeField] private RCC_CarControllerV3[] _policeCars;

    /// <summary>
    /// Multicast delegate that gathers every action added by AddBackToMenuAction.
    /// </summary>
    private Action _onBackToMenu;
    #endregion

    #region Getters/Setters
    public RCC_CarControllerV3[] PoliceCars
    {
        get
        {
            return _policeCars;
        }
    }
    #endregion

    #region Unity Methods
    private void Start()
    {
        StartCoroutine(waitUntilCreateVehicles());
    }
    #endregion

    #region Public Methods
    public void AddBackToMenuAction(Action action)
    {
        // Actions are combined, not replaced, and run in the order they were added. The same
        // action added twice runs twice.
        _onBackToMenu += action;
    }

    public void ShowView()
    {
        _cameraCarSelection.enabled = true;
        _cameraCarSelection.ZoomOut();
        _garageView.SetGraphicsQuality();
        _garageView.Show();
    }

    public void BackToMenu()
    {
        if (_onBackToMenu != null)
        {
            _onBackToMenu();
        }
        _cameraCarSelection.ZoomIn();
        // Shows the menu through the lobby router before hiding the garage view.
        Singleton<LobbyStateController>.Instance.ShowMenu();
        _garageView.Hide();
    }

    public void UpdateTopBarMoney()
    {
        _garageView.SmoothChangeMoney();
    }

    public void SelectCar()
    {
        // The same selection index is stored both as the current police car and as the saved
        // choice, before the game scene loads.
        Singleton<Game>.Instance.SetCurrentPoliceCarIndex(_rccCarSelection.selectedIndex);
        Singleton<Game>.Instance.PlayerData.SelectedCarIndex = _rccCarSelection.selectedIndex;
        Singleton<LoadingController>.Instance.LoadGame();
    }

    public void NextCar()
    {
        _rccCarSelection.NextVehicle();
        UpdateCarDatas();
    }

    public void PreviousCar()
    {
        _rccCarSelection.PreviousVehicle();
        UpdateCarDatas();
    }

    public void BuyCar()
    {
        Car car = _rccCarSelection.SelectedCar.GetComponent<Car>();

        // Uses >=, so money exactly equal to the price is enough.
        if (Singleton<Game>.Instance.PlayerData.Money >= car.Price)
        {
            Singleton<Game>.Instance.PlayerData.Money -= car.Price;
            // Ownership is recorded by the car's name, not by its index.
            Singleton<Game>.Instance.PlayerData.AddCar(car.Name);
            _garageView.HideLockedImage();
            _garageView.HideBuyCarPanel();
            _garageView.EnablePlayButton();
            _garageView.SmoothChangeMoney();

            GoogleAnalytics.Instance.LogEvent("Garage", "Bought car", "Index : " + _rccCarSelection.selectedIndex + ", Name : " + car.Name, 0);
            return;
        }
        // Not enough money opens the shop instead of buying.
        Singleton<ShopController>.Instance.ShowShopView();
    }
    #endregion

    #region Private Methods
    private void UpdateCarDatas()
    {
        UpdateSelectionIndicators();
        SetCarSpecs();
        SetCarStatus();
    }

    private void UpdateSelectionIndicators()
    {
        _garageView.SelectIndicator(_rccCarSelection.selectedIndex);
    }

    private void SetCarSpecs()
    {
        Car selectedCar = _rccCarSelection.SelectedCar.GetComponent<Car>();
        _garageView.SetAccelerationValue(selectedCar.Acceleration);
        _garageView.SetSpeedValue(selectedCar.Speed);
        _garageView.SetHandlingValue(selectedCar.Handling);
    }

    /// <summary>
    /// Owned cars show unlocked with play enabled. Others show the lock, disable play and display
    /// the price to buy.
    /// </summary>
    private void SetCarStatus()
    {
        Car car = _rccCarSelection.SelectedCar.GetComponent<Car>();

        if (car.IsBought)
        {
            _garageView.HideLockedImage();
            _garageView.EnablePlayButton();
            _garageView.HideBuyCarPanel();
            return;
        }

        _garageView.ShowLockedImage();
        _garageView.DisablePlayButton();
        _garageView.ShowBuyCarPanel();
        _garageView.SetCarPrice(car.Price);
    }
    #endregion

    #region Enumerators
    /// <summary>
    /// Polls every frame until the selection has spawned its vehicles. Only indicators and specs
    /// are refreshed here, not locked status.
    /// </summary>
    private IEnumerator waitUntilCreateVehicles()
    {
        while (!_rccCarSelection.IsVehiclesCreated)
        {
            yield return null;
        }

        UpdateSelectionIndicators();
        SetCarSpecs();
    }
    #endregion
}

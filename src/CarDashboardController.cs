/*
 * Runs the dashboard for the active player vehicle. Each LateUpdate it turns the car's fuel
 * consumption on or off by speed and the unlimited-fuel flag, records the top speed, and updates
 * the speed text and fuel gauge. It fires the fuel-empty callback once each time the tank empties.
 * Setup must run first: it takes the scene's active vehicle and starts a half-second odometer that
 * saves distance to player data every ten samples and on pause or quit.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public partial class CarDashboardController : MonoBehaviour
{
    [SerializeField] CarDashboardView _carDashboard;

    RCC_CarControllerV3 _car;
    System.Action _onFuelEmpty;
    bool _isFuelEmpty;
    bool _fuelConsumptionStopped;

    Vector3 _lastCapturedPosition;
    float _totalDistance;
    int _odometerResultsCount;
    /// <summary>
    /// Ten samples at 0.5 s means distance is saved about every five seconds.
    /// </summary>
    int _countToSaveDistance = 10;

    public void HideFuelPanel()
    {
        _carDashboard.FuelContainer.SetActive(false);
    }

    public void ShowFuelPanel()
    {
        if (!Singleton<Game>.Instance.PlayerData.IsUnlimitedFuel)
            _carDashboard.FuelContainer.SetActive(true);
    }

    public void StopFuelConsumption()
    {
        _car.useFuelConsumption = false;
        _fuelConsumptionStopped = true;
    }

    public void UseFuelConsumption()
    {
        _car.useFuelConsumption = !Singleton<Game>.Instance.PlayerData.IsUnlimitedFuel;
        _fuelConsumptionStopped = false;
    }

    public void SubscribeToOnFuelEmpty(Action onFuelEmpty)
    {
        _onFuelEmpty = onFuelEmpty;
    }

    public void Setup()
    {
        _car = RCC_SceneManager.Instance.activePlayerVehicle;

        _lastCapturedPosition = _car.transform.position;

        // Started by name; OnDisable stops it, and only another Setup call restarts it.
        StartCoroutine("odometer");
    }

    public void FillFuel()
    {
        _carDashboard.FillFuelStatusImage(1f);
    }

    void LateUpdate()
    {
        if (_car == null)
            return;

        // Fuel is not consumed below speed 2, nor with unlimited fuel. The stopped flag keeps
        // consumption off after StopFuelConsumption, even when moving.
        if (_car.useFuelConsumption && (_car.speed < 2f))
        {
            _car.useFuelConsumption = false;
        }
        else if (!_car.useFuelConsumption && _car.speed >= 2f && !_fuelConsumptionStopped && !Singleton<Game>.Instance.PlayerData.IsUnlimitedFuel)
        {
            _car.useFuelConsumption = true;
        }

        // Stored truncated, e.g. 87.9 is saved as 87.
        if (_car.speed > Singleton<Game>.Instance.PlayerData.MaxSpeed)
            Singleton<Game>.Instance.PlayerData.MaxSpeed = (int)_car.speed;

        _carDashboard.SetSpeedText(_car.speed);       

        // Returns early after firing, so the gauge is not updated in that frame; the flag clears
        // only once fuel is above zero again.
        if (!_isFuelEmpty && _car.fuelTank <= Mathf.Epsilon)
        {
            _onFuelEmpty();
            _isFuelEmpty = true;
            return;
        }
        else
        {
            if (_car.fuelTank > 0F)
                _isFuelEmpty = false;
        }

        if (_car.useFuelConsumption)
        {
            // Gauge shows the tank fraction, e.g. 30 of 60 gives 0.5, and only while fuel is being
            // consumed.
            _carDashboard.FillFuelStatusImage(_car.fuelTank / _car.fuelTankCapacity);
        }
    }

    IEnumerator odometer()
    {
        var wait = new WaitForSeconds(0.5f);

        while (true)
        {
            _totalDistance += GetDistance();
            _lastCapturedPosition = _car.transform.position;

            _odometerResultsCount++;

            if(_odometerResultsCount>=_countToSaveDistance)
            {
                SaveDistance();
            }

            yield return wait;
        }
    }

    void SaveDistance()
    {
        // Adds only whole units and then zeroes the total, e.g. 12.7 adds 12.
        Singleton<Game>.Instance.PlayerData.TotalDistance += (int)_totalDistance;
        _totalDistance = 0f;
        _odometerResultsCount = 0;
    }

    float GetDistance() => Vector3.Distance(_car.transform.position, _lastCapturedPosition);

    void Start()
    {
        if (Singleton<Game>.Instance.PlayerData.IsUnlimitedFuel)
            HideFuelPanel();
    }

    void OnDisable()
    {
        StopAllCoroutines();
    }

    void OnApplicationQuit()
    {
        StopAllCoroutines();
        SaveDistance();
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            SaveDistance();
        }
    }
}

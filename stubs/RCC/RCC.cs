// Stand-in for Realistic Car Controller's spawner and scene manager (car physics asset that can't be had here).
using UnityEngine;

public static class RCC
{
    public static RCC_CarControllerV3 SpawnRCC(RCC_CarControllerV3 vehiclePrefab, Vector3 position, Quaternion rotation,
        bool registerAsPlayerVehicle, bool isControllable, bool isEngineRunning)
    {
        var car = Object.Instantiate(vehiclePrefab, position, rotation);
        car.SetCanControl(isControllable);
        car.SetEngine(isEngineRunning);
        if (registerAsPlayerVehicle) RCC_SceneManager.Instance.activePlayerVehicle = car;
        return car;
    }
}

public class RCC_SceneManager
{
    static RCC_SceneManager _instance;
    static RCC_SceneManager() { Engine.Resetting += () => _instance = null; }
    public static RCC_SceneManager Instance => _instance ?? (_instance = new RCC_SceneManager());

    public RCC_CarControllerV3 activePlayerVehicle;
}

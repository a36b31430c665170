// Stand-in for Realistic Car Controller's siren, repair, camera, mobile controls and garage selection (car physics asset that can't be had here).
using System.Collections.Generic;
using UnityEngine;

public class RCC_PoliceSiren : MonoBehaviour
{
    public enum SirenMode { Off, On }
    public SirenMode sirenMode = SirenMode.Off;
    public void SetSiren(bool state) { sirenMode = state ? SirenMode.On : SirenMode.Off; }
}

public static class RCC_Customization
{
    // Nothing gets damaged here; repair sets the car level again and stops its spin.
    public static void Repair(RCC_CarControllerV3 car)
    {
        if (car == null) return;
        car.transform.eulerAngles = new Vector3(0f, car.transform.eulerAngles.y, 0f);
        if (car.rigid != null) car.rigid.angularVelocity = Vector3.zero;
    }
}

public class RCC_Camera : MonoBehaviour
{
    public RCC_CarControllerV3 playerCar;
}

public class RCC_MobileButtons : MonoBehaviour
{
    public int mobileController;  // 0 touch, 1 wheel, 2 tilt
    public void SetMobileController(int mode) { mobileController = mode; }
}

public class RCC_CarSelectionExample : MonoBehaviour
{
    public List<RCC_CarControllerV3> selectableVehicles = new List<RCC_CarControllerV3>();
    public Transform spawnPosition;
    public int selectedIndex;
    readonly List<RCC_CarControllerV3> _spawnedVehicles = new List<RCC_CarControllerV3>();

    public bool IsVehiclesCreated { get; private set; }
    public RCC_CarControllerV3 SelectedCar => _spawnedVehicles.Count > 0 ? _spawnedVehicles[selectedIndex] : null;

    void Start()
    {
        Transform at = spawnPosition != null ? spawnPosition : transform;
        foreach (var prefab in selectableVehicles)
            _spawnedVehicles.Add(RCC.SpawnRCC(prefab, at.position, at.rotation, false, false, false));
        Show();
        IsVehiclesCreated = true;
    }

    public void NextVehicle() { Select(selectedIndex + 1); }
    public void PreviousVehicle() { Select(selectedIndex - 1); }

    void Select(int index)
    {
        int n = _spawnedVehicles.Count;
        if (n == 0) return;
        selectedIndex = ((index % n) + n) % n;
        Show();
    }

    void Show()
    {
        for (int i = 0; i < _spawnedVehicles.Count; i++)
            _spawnedVehicles[i].gameObject.SetActive(i == selectedIndex);
    }
}

public class RCC_CameraCarSelection : MonoBehaviour
{
    public bool zoomedIn = true;
    public void ZoomIn() { zoomedIn = true; }
    public void ZoomOut() { zoomedIn = false; }
}

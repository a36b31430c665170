// Stand-in for the traffic system asset (can't be had here): parks traffic cars around the monitored transforms.
using System.Collections.Generic;
using UnityEngine;

public class TrafficLaneManager
{
    static TrafficLaneManager _instance;
    static TrafficLaneManager() { Engine.Resetting += () => _instance = null; }
    public static TrafficLaneManager Instance => _instance ?? (_instance = new TrafficLaneManager());

    public GameObject vehiclePrefab;  // host hook: cloned for each traffic car if set, else a bare object
    public int activeMap;
    readonly List<Transform> _monitored = new List<Transform>();
    readonly List<GameObject> _vehicles = new List<GameObject>();

    public int TotalAIVehicles { get { _vehicles.RemoveAll(v => v == null); return _vehicles.Count; } }

    public void SetActiveMap(int map) { activeMap = map; }

    public void AddMonitoredTransform(Transform t) { if (!_monitored.Contains(t)) _monitored.Add(t); }

    public void SpawnRandomTrafficVehicle(int laneIndex, int vehicleIndex)
    {
        _monitored.RemoveAll(t => t == null);
        Vector3 centre = _monitored.Count > 0 ? _monitored[UnityEngine.Random.Range(0, _monitored.Count)].position : Vector3.zero;
        float angle = UnityEngine.Random.Range(0f, 2f * Mathf.PI), dist = UnityEngine.Random.Range(30f, 80f);
        Vector3 pos = centre + new Vector3(Mathf.Cos(angle), 0f, Mathf.Sin(angle)) * dist;
        var rot = Quaternion.Euler(0f, UnityEngine.Random.Range(0f, 360f), 0f);
        GameObject car;
        if (vehiclePrefab != null) car = Object.Instantiate(vehiclePrefab, pos, rot);
        else { car = new GameObject("TrafficCar"); car.transform.position = pos; car.transform.rotation = rot; }
        _vehicles.Add(car);
    }

    public void DespawnAllTraffic()
    {
        foreach (var v in _vehicles) if (v != null) Object.Destroy(v);
        _vehicles.Clear();
    }
}

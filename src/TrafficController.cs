/*
 * Singleton that fills the first traffic map with AI vehicles around the player. SetupTraffic
 * scales the vehicle target by graphics quality; when a player transform is set, it registers that
 * transform and starts a coroutine that spawns until the manager's vehicle total reaches the
 * target.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Logic for TrafficController
/// </summary>
public class TrafficController : Singleton<TrafficController>
{
	[SerializeField] Transform _playerTransform;
	[SerializeField] int _totalAiVehiclesCount = 150;
	int _vehiclesCount;
	public Transform PlayerTransform
	{
		get { return _playerTransform; }
		set { _playerTransform = value; }
	}
	
	public void SetupTraffic()
	{
		TrafficLaneManager.Instance.SetActiveMap(0);

		_vehiclesCount = _totalAiVehiclesCount;
		if(Singleton<Game>.Instance.PlayerData.GraphicsQuality == GraphicsQuality.MEDIUM)
		{
			// Integer division of the serialized count, once per call: 150 becomes 75 on MEDIUM
			// and 50 on LOW.
			_vehiclesCount /= 2;
		}
		else if(Singleton<Game>.Instance.PlayerData.GraphicsQuality == GraphicsQuality.LOW)
		{
			_vehiclesCount /= 3;
		}

		// Without a player nothing is monitored or spawned, though the map and target are already
		// set.
		if(_playerTransform == null)
		{
			return;
		}
		// Setup the player
		TrafficLaneManager.Instance.AddMonitoredTransform(_playerTransform);
		
		StartCoroutine(SpawnTrafficVehicles());
	}
	
	IEnumerator SpawnTrafficVehicles()
	{
		int SpawnAttempts = 0;
		while(TrafficLaneManager.Instance.TotalAIVehicles <  _vehiclesCount)
		{
			TrafficLaneManager.Instance.SpawnRandomTrafficVehicle(-1, -1);

			// Yields one frame after every 20 loop passes (at 20, 40, ...) to spread spawning over
			// frames; each pass counts as an attempt.
			if(SpawnAttempts > 0 && SpawnAttempts % 20 == 0)
			{
				yield return null;
			}
			SpawnAttempts++;
		}
	}
}

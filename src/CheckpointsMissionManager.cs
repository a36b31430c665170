/*
 * Runs a checkpoint course along a waypoint container chosen at random. The player is placed at
 * waypoint 0 facing waypoint 1, and checkpoint prefabs are spawned on the waypoints: the current
 * one plus the next one ahead. Triggers are wired only on the current checkpoint. Touching one of
 * its cones loses the mission, passing through it advances _waypointIndex and rebuilds the pair,
 * and passing the one on the last waypoint reports a win. Each container needs at least two
 * waypoints.
 */
using UnityEngine;

public class CheckpointsMissionManager : MonoBehaviour
{

	[SerializeField] GameObject _checkpoint;
	[SerializeField] RCC_AIWaypointsContainer[] _waypointsContainers;

	RCC_AIWaypointsContainer _currentWaypointsContainer;

	GameObject _currentCheckpoint, _secondCheckpoint;

	/// <summary>
	/// Index of the waypoint holding the current checkpoint; it starts at 1 because waypoint 0 is
	/// the player's start.
	/// </summary>
	int _waypointIndex = 1;

	public void StartMission()
	{
		this._waypointIndex = 1;

		_currentWaypointsContainer = this.GetRandomWaypointsContainer();
		Singleton<GameController>.Instance.PlayerController.GoToPositionAndLookAtTarget(_currentWaypointsContainer.waypoints[_waypointIndex - 1].position, _currentWaypointsContainer.waypoints[_waypointIndex]);
		this.CreateCheckpoints();
		this.SetCurrentCheckpointAsMissionTarget();

	}

	public void CancelMission()
	{
		DestroyCheckpoints();
	}

	RCC_AIWaypointsContainer GetRandomWaypointsContainer()
	{
		return _waypointsContainers[UnityEngine.Random.Range(0, _waypointsContainers.Length)];
	}

	void CreateCheckpoints()
	{
		if (_secondCheckpoint != null)
		{
			// The checkpoint spawned ahead last time becomes the current one, so it is not created
			// twice.
			_currentCheckpoint = _secondCheckpoint;
			_secondCheckpoint = null;
		}
		else
		{
			_currentCheckpoint = Instantiate(_checkpoint, _currentWaypointsContainer.waypoints[this._waypointIndex]);
		}

		var nextIndex = this._waypointIndex + 1;
		// No look-ahead checkpoint is made when the current one is on the last waypoint.
		if (nextIndex < _currentWaypointsContainer.waypoints.Count)
		{
			_secondCheckpoint = Instantiate(_checkpoint, _currentWaypointsContainer.waypoints[nextIndex]);
		}

		foreach (var cone in _currentCheckpoint.GetComponentsInChildren<RoadCone>())
		{
			cone.AddOnTriggerEnterAction(OnPlayerTouchedToCone);
		}
		_currentCheckpoint.GetComponentInChildren<Checkpoint>().AddOnTriggerEnterAction(OnPlayerGoneThroughCheckpoint);
	}

	void SetCurrentCheckpointAsMissionTarget()
	{

		Singleton<GameController>.Instance.MissionController.SetMissionTargetTransform(_currentCheckpoint.transform);
	}

	void DestroyCurrentCheckpoint()
	{
		if (_currentCheckpoint == null)
			return;

		Destroy(_currentCheckpoint);
		_currentCheckpoint = null;
	}

	void DestroyCheckpoints()
	{
		if (_currentCheckpoint != null)
		{
			Destroy(_currentCheckpoint);
			_currentCheckpoint = null;
		}
		if (_secondCheckpoint != null)
		{
			Destroy(_secondCheckpoint);
			_secondCheckpoint = null;
		}
	}

	void OnPlayerTouchedToCone()
	{
		DestroyCheckpoints();
		Singleton<GameController>.Instance.MissionController.Lose();
		_currentCheckpoint = null;
	}

	void OnPlayerGoneThroughCheckpoint()
	{

		// Win when the current checkpoint sits on the last waypoint; e.g. with 4 waypoints,
		// checkpoints stand at 1, 2 and 3, and passing 3 wins.
		if (_waypointIndex == _currentWaypointsContainer.waypoints.Count - 1)
		{
			Singleton<GameController>.Instance.MissionController.CheckpointsMissionWin();
			this.DestroyCheckpoints();
		}
		else
		{
			_waypointIndex += 1;
			// Destroy first, since CreateCheckpoints overwrites _currentCheckpoint with the
			// look-ahead one.
			DestroyCurrentCheckpoint();
			CreateCheckpoints();
			SetCurrentCheckpointAsMissionTarget();
		}
	}
}

/*
 * Starts an escort mission found by MissionType in inspector data. It spawns a vehicle picked at
 * random from Resources/EscortVehicles as an AI car on a random waypoint container, and places the
 * player at that container's first waypoint facing the car. Each frame it checks whether the AI
 * car has reached the last waypoint. If so, it brakes the car and reports the win once.
 */
using UnityEngine;

[System.Serializable]
public class EscortMission
{
	public MissionType Type;
	public RCC_AIWaypointsContainer[] Containers;
	public string[] CarNames;
}
public class EscortMissionsManager : MonoBehaviour {

	[SerializeField] EscortMission[] _escortMissions;

	RCC_CarControllerV3 _currentCarController;
	RCC_AICarController _currentAiCarController;

	RCC_AIWaypointsContainer _currentWaypointsContainer;
	bool _isDone = false;

	public RCC_CarControllerV3 CurrentCarController
	{
		get { return _currentCarController; }
	}

	public Transform CurrentEscortLastPoint
	{
		// Valid only after CreateEscortMissionWithType has set a container.
		get { return _currentWaypointsContainer.waypoints[_currentWaypointsContainer.waypoints.Count - 1]; }
	}

	public void CreateEscortMissionWithType(MissionType missionType)
	{
		var mission = GetMissionByType(missionType);
		// A type with no config returns silently and leaves the previous mission's state as it
		// was.
		if(mission == null)
			return;
		
		var car = Resources.Load<GameObject>("EscortVehicles/" + mission.CarNames[UnityEngine.Random.Range(0, mission.CarNames.Length)]);
		var container = mission.Containers[UnityEngine.Random.Range(0, mission.Containers.Length)];
		var createdCarController = Singleton<GameController>.Instance.AiController.CreateEscortAiAndAddToScene(container, car.GetComponent<RCC_CarControllerV3>(), 1, 2f);

		Singleton<GameController>.Instance.PlayerController.GoToPositionAndLookAtTarget(container.waypoints[0].position, createdCarController.transform);

		_currentCarController = createdCarController;
		_currentAiCarController = createdCarController.GetComponent<RCC_AICarController>();
		_currentWaypointsContainer = container;
		this._isDone = false;
	}

	EscortMission GetMissionByType(MissionType missionType)
	{
		foreach (var mission in _escortMissions)
		{
			if (mission.Type == missionType)
				return mission;
		}
		return null;
	}

	private void Update()
	{
		CheckIsEscortDoneAndProcess();
	}
	
	void CheckIsEscortDoneAndProcess()
	{

		// _isDone keeps the win from being reported again on later frames while the car sits at
		// the last waypoint.
		if (_currentAiCarController != null && !_isDone && _currentAiCarController.currentWaypoint == _currentWaypointsContainer.waypoints.Count - 1)
		{
			
			// Full handbrake plus brake torque holds the escorted car still at the end.
			_currentCarController.brakeTorque = 2000f;
			_currentCarController.handbrakeInput = 1f;
			Singleton<GameController>.Instance.MissionController.EscortMissionWin();
			_isDone = true;

		}
	}


}

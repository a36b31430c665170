/*
 * Spawns AI-driven cars on a waypoint loop: either two robber cars placed ahead of and behind the
 * waypoint nearest the player, or a single escort car whose engine starts after a delay. Each
 * frame, Update checks how far the robbers are from the player. The first robber within 30 units
 * becomes the current car, the other is destroyed, and the camera animates to it before
 * OnRobberReachedPlayer runs. If no robber gets close within a window that shrinks as the player
 * drives faster, both are respawned; after three respawns, the next timeout skips the mission.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AIController : MonoBehaviour
{
    /// <summary>
    /// Prefab names loaded from Resources/RobberCars; one is picked at random per spawn and used
    /// for both robbers.
    /// </summary>
    [SerializeField] string[] _robberCarNames;

    [SerializeField] RCC_AIWaypointsContainer _aiWayPointsContainer;

    RCC_CarControllerV3 _currentCarController;

    System.Action _onEscortDone;

    List<RCC_CarControllerV3> _robberCarControllers = new List<RCC_CarControllerV3>();

    int _waypointDifferenceFromPlayer = 1;

    /// <summary>
    /// Top speed given to every spawned robber; the one that reaches the player gets 30 more.
    /// </summary>
    int _maxSpeed = 60;
    int _presidentMaxSpeed = 100;

    /// <summary>
    /// Seconds the robbers have chased without reaching the player; reset when a chase starts, on
    /// reach and on skip.
    /// </summary>
    float _robberChasingTime = 0f;

    /// <summary>
    /// Respawn limit: each timeout adds one to _robberMissionTryingCount, so counts 0, 1 and 2
    /// respawn and the fourth timeout (count 3) skips the mission.
    /// </summary>
    int _robberMissionTryCount = 2;
    int _robberMissionTryingCount = 0;

    int _presidentEscortWaypointsContainerIndex = 0;

    int AiWayPointsCount => _aiWayPointsContainer.waypoints.Count;

    bool _isEscortDone=true;

    public RCC_CarControllerV3 CurrentCarController=>_currentCarController;

    public Action OnRobberReachedPlayer { get; set; }

    bool _isRobberAi = false;

    /// <summary>
    /// Set once a robber has reached the player, which stops CheckForRobberMission until the next
    /// spawn.
    /// </summary>
    bool _isRobberAiProcessed = false;

    /// <summary>
    /// Read from GameController on every access, so it follows whichever car the player drives.
    /// </summary>
    Transform _carTransform => Singleton<GameController>.Instance.PlayerController.CarTransform;

    public void AddRobberAiCarToSceneRelativeToPlayer()
    {
        StartCoroutine(addRobberAiCarToSceneRelativeToPlayerEnumerator());
    }

    /// <summary>
    /// Waits for the end of the frame, then places robbers around the nearest waypoint. Example
    /// with 20 waypoints and nearest index 5: robber one goes to 6, or to 7 if 6 is under 70 units
    /// from the player; robber two goes to 4, or to 3. Each robber faces the waypoint after its own
    /// index.
    /// </summary>
    public IEnumerator addRobberAiCarToSceneRelativeToPlayerEnumerator()
    {
        yield return new WaitForEndOfFrame();

        _robberChasingTime = 0f;
        _isRobberAiProcessed = false;
        // The reach check stays idle until both robbers are added.
        _isRobberAi = false;

        if (_robberCarControllers.Count > 0)
            _robberCarControllers.Clear();

        if (!_aiWayPointsContainer.gameObject.activeSelf)
            _aiWayPointsContainer.gameObject.SetActive(true);

        var nearestWayPoint = GetNearestWayPoint(_carTransform.position);
        // The waypoint's position among its siblings serves as its index into waypoints.
        var nearestWayPointSiblingIndex = nearestWayPoint.GetSiblingIndex();
        var robberCar = GetRobberCar();

        var position1Index = MoveWaypointIndexByValue(nearestWayPointSiblingIndex, 1);

        if (Vector3.Distance(_carTransform.position, _aiWayPointsContainer.waypoints[position1Index].position) < 70f)
        {
            position1Index = MoveWaypointIndexByValue(nearestWayPointSiblingIndex, 2);
        }

        var position2Index = MoveWaypointIndexByValue(nearestWayPointSiblingIndex, -1);

        if (Vector3.Distance(_carTransform.position, _aiWayPointsContainer.waypoints[position2Index].position) < 70f)
        {
            position2Index = MoveWaypointIndexByValue(nearestWayPointSiblingIndex, -2);
        }

        _robberCarControllers.Add(CreateRobber(robberCar,
            _aiWayPointsContainer.waypoints[position1Index].position,
            _aiWayPointsContainer.waypoints[MoveWaypointIndexByValue(position1Index, 1)],
            position1Index));

        // A second frame passes between the two spawns.
        yield return new WaitForEndOfFrame();

        _robberCarControllers.Add(CreateRobber(robberCar,
            _aiWayPointsContainer.waypoints[position2Index].position,
            _aiWayPointsContainer.waypoints[MoveWaypointIndexByValue(position2Index, 1)],
            position2Index));

        // Arms the reach check only now that both robbers exist.
        _isRobberAi = true;
    }

    /// <summary>
    /// Lifts the spawn point by the car's YOffset and aims the car at lookAt. It then hands the AI
    /// the shared container and a start index so it drives on from that waypoint, and caps its
    /// speed.
    /// </summary>
    RCC_CarControllerV3 CreateRobber(RCC_CarControllerV3 robber, Vector3 position, Transform lookAt, int waypointIndex)
    {
        position.y += robber.GetComponent<Car>().YOffset;

        var robberRCC = RCC.SpawnRCC(robber, position, Quaternion.identity, false, true, true);

        var robberAiController = robberRCC.GetComponent<RCC_AICarController>();

        robberRCC.transform.LookAt(lookAt);

        robberAiController.waypointsContainer = _aiWayPointsContainer;
        robberAiController.currentWaypoint = waypointIndex;

        robberRCC.maxspeed = _maxSpeed;

        return robberRCC;
    }

    /// <summary>
    /// Spawns at waypoints[startIndex] facing startIndex + 1, which is not wrapped, so startIndex
    /// must be below the last index. The car becomes the current car, and engine and control switch
    /// on after waitTimeToStartEngine plus 0.1 s, e.g. 2.1 s by default.
    /// </summary>
    public RCC_CarControllerV3 CreateEscortAiAndAddToScene(RCC_AIWaypointsContainer container, 
        RCC_CarControllerV3 carControllerV3, int startIndex = 1, float waitTimeToStartEngine = 2f)
    {
        Vector3 position = container.waypoints[startIndex].position;
        position.y += carControllerV3.GetComponent<Car>().YOffset;

        var carController = RCC.SpawnRCC(carControllerV3, position, Quaternion.identity, false, false, false);

        carController.transform.LookAt(container.waypoints[startIndex + 1]);

        var aiController = carController.GetComponent<RCC_AICarController>();

        aiController.waypointsContainer = container;
        aiController.currentWaypoint = startIndex;

        waitTimeToStartEngine += 0.1f;
        _currentCarController = carController;

        StartCoroutine(GameUtils.WaitFor(waitTimeToStartEngine, () =>
        {
            carController.SetEngine(true);
            carController.SetCanControl(true);
        }));

        return carController;
    }

    Transform GetNearestWayPoint(Vector3 fromPosition)
    {
        // Sorts every waypoint by squared distance; First throws if the container has no
        // waypoints.
        return _aiWayPointsContainer.waypoints.OrderBy(t => (fromPosition - t.position).sqrMagnitude).First();
    }

    /// <summary>
    /// Wraps by one container length either way, e.g. with 20 waypoints 19+2 gives 1 and 0-2 gives
    /// 18; valid for offsets no larger than the count.
    /// </summary>
    int MoveWaypointIndexByValue(int index, int value)
    {
        var result = index + value;

        if (result < 0)
        {
            result += AiWayPointsCount;
        }

        if (result >= AiWayPointsCount)
        {
            result -= AiWayPointsCount;
        }

        return result;
    }

    RCC_CarControllerV3 GetRobberCar()
    {
        // The integer Random.Range excludes its maximum, so any name can be chosen.
        var nameToLoad = _robberCarNames[UnityEngine.Random.Range(0, _robberCarNames.Length)];

        return Resources.Load<RCC_CarControllerV3>($"RobberCars/{nameToLoad}");
    }

    /// <summary>
    /// After a robber reached the player, the current car is that robber, so this also destroys the
    /// last robber.
    /// </summary>
    public void RemoveAiFromScene()
    {
        if (_currentCarController == null)
            return;

        Destroy(_currentCarController.gameObject);

        if (_robberCarControllers.Count > 0)
            _robberCarControllers.Clear();

        _currentCarController = null;
    }

    void Update()
    {
        CheckForRobberMission();
    }

    void CheckForRobberMission()
    {
        if (_isRobberAi && _robberCarControllers != null && _robberCarControllers.Count>0 && !_isRobberAiProcessed)
        {
            var player = Singleton<GameController>.Instance.PlayerController.CarTransform;

            for (int i=0;i<_robberCarControllers.Count;i++)
            {
                // Robbers are checked in list order, so the first one within 30 units wins.
                if (Vector3.Distance(_robberCarControllers[i].transform.position, player.position) <= 30F)
                {
                    OnRobberReachedToPlayer(i);
                    return;
                }
            }

            _robberChasingTime += Time.deltaTime;

            // Window: 30 minus a third of the player's speed, at least 10 s. Speed 45 gives 15 s,
            // speed 90 or more gives 10 s, and a stopped player gets 30 s. Elapsed time is taken
            // modulo 60.
            float time = _robberChasingTime % 60F;
            float value = 30F - Singleton<GameController>.Instance.PlayerController.CarController.speed/3F;
            value = value < 10F ? 10F : value;

            if (time > value)
            {
                if (_robberMissionTryingCount > _robberMissionTryCount)
                {
                    _robberMissionTryingCount = 0;
                    _robberChasingTime = 0F;

                    RemoveRobbersFromScene();

                    Singleton<GameController>.Instance.MissionController.SkipMission();
                }
                else
                {
                    RemoveRobbersFromScene();
                    // The list stays empty during the 0.3 s delay, so no check runs until the new
                    // robbers arrive.
                    StartCoroutine(GameUtils.WaitFor(0.3F, AddRobberAiCarToSceneRelativeToPlayer));
                    _robberMissionTryingCount++;
                }
            }
        }
    }

    void RemoveRobbersFromScene()
    {
        foreach (var robberController in _robberCarControllers)
        {
            Destroy(robberController.gameObject);
        }

        _robberCarControllers.Clear();
    }

    void OnRobberReachedToPlayer(int robberIndex)
    {
        var robberRcc = _robberCarControllers[robberIndex];

        robberRcc.GetComponentInChildren<WarningTriangle>().Show();

        _currentCarController = robberRcc;

        _currentCarController.maxspeed += 30;

        // Picks the other of the two robbers: index 0 removes 1, and index 1 removes 0.
        var toRemoveIndex = robberIndex == 0 ? 1 : 0;
        Destroy(_robberCarControllers[toRemoveIndex].gameObject);
        _robberCarControllers.RemoveAt(toRemoveIndex);

        Singleton<GameController>.Instance.AnimateCameraToTransform(_currentCarController.transform, OnRobberReachedPlayer);

        _robberMissionTryingCount = 0;
        _robberChasingTime = 0F;

        _isRobberAiProcessed = true;
    }
}

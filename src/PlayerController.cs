/*
 * Spawns and tunes the player's police car and handles its siren, refuelling and respawns.
 * SetupCar loads the chosen car from Resources at a random start point. InitCar then maps the Car
 * stats onto the vehicle controller and adds the CollisionDetector that the subscribe methods look
 * up, so SetupCar must run before them. IsInCityLeftSide records whether the current start point's
 * index is at most _pointsLeftLastIndex.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerController : MonoBehaviour
{
	[SerializeField] private Transform[] _playerStartPositions;
	[SerializeField] private Transform _playerLookPosition;
    [SerializeField] private Button _sirenButton;
	[SerializeField] private string[] _carNames;
	private RCC_CarControllerV3 _carController;
	private Color _sirenButtonNormalColor;
	private bool _useFuelConsumption = true;
	private float _fuelConsumptionRate = 0.9f;
	private float _fuelCapacity;
	private float _normalSpeed = 220f;
	/// <summary>
	/// Start points with an index up to 10 count as the city's left side.
	/// </summary>
	private int _pointsLeftLastIndex = 10;
	private int _playerStartPositionIndex;

	public RCC_CarControllerV3 CarController { get { return _carController; } }
    public Transform CarTransform { get { return _carController.transform; } } 
	public Vector3 CarPosition { get { return CarTransform.position; } }
    public bool IsInCityLeftSide { get; set; }

    public void SetupCar()
	{
		_playerStartPositionIndex = _playerStartPositions.Length - 1;
		int randomIndex = Random.Range(0, _playerStartPositions.Length);
		IsInCityLeftSide = randomIndex <= _pointsLeftLastIndex;
		_playerStartPositionIndex = randomIndex;
		Vector3 playerStartPosition = _playerStartPositions[_playerStartPositionIndex].position;
		RCC_CarControllerV3 prefab = Resources.Load<RCC_CarControllerV3>("PoliceCars/" + _carNames[Singleton<Game>.Instance.CurrentPoliceCarIndex]);
		// Lifts the spawn point by 0.76 plus the car's own garage offset; respawns use the same
		// lift.
		playerStartPosition.y += 0.76f + prefab.GetComponent<Car>().OffsetInGarage;
		_carController = RCC.SpawnRCC(prefab, playerStartPosition, Quaternion.identity, true, true, true);
		_carController.transform.LookAt(_playerLookPosition);
		InitCar();
    }
    
	private void InitCar()
	{
		// Fuel is consumed only when the player lacks unlimited fuel.
		_carController.useFuelConsumption = _useFuelConsumption && !Singleton<Game>.Instance.PlayerData.IsUnlimitedFuel;
		_carController.fuelConsumptionRate = _fuelConsumptionRate;
		_carController.gameObject.AddComponent<CollisionDetector>();
		_fuelCapacity = _carController.fuelTankCapacity;
		_sirenButtonNormalColor = _sirenButton.image.color;
        Car car = _carController.GetComponent<Car>();
		// Top speed is 3.6 times the Speed stat, e.g. Speed 50 gives 180;
		// MissionController.FinishMission restores this same value after missions.
		_carController.maxspeed = 360 * car.Speed / 100f;
        _carController.tractionHelper = true;
        _carController.tractionHelperStrength = car.Acceleration / 100;
        // Only cars with Acceleration above 60 get mass 1100 and engine torque scaled from 5000,
        // e.g. 80 gives 4000.
        if(car.Acceleration > 60)
        {
            _carController.rigid.mass = 1100;
            _carController.engineTorque = 5000 * car.Acceleration / 100f;
        }
        float steeringHandling = car.Handling / 100;
        _carController.steeringHelper = true;
        _carController.steerHelperLinearVelStrength += steeringHandling;
        _carController.steerHelperAngularVelStrength += steeringHandling;
    }

    public void SubscribeToOnCollisionWithRobber(System.Action onCollisionWithRobber)
    {
        _carController.gameObject.GetComponent<CollisionDetector>().SubscribeToOnCollisionWithRobber(onCollisionWithRobber);
    }

    public void SubscribeToOnFallInWater(System.Action onFallInWater)
    {
        _carController.gameObject.GetComponent<CollisionDetector>().SubscribeToOnFallInWater(onFallInWater);
    }

	/// <summary>
	/// Toggles only from Off, so repeated calls leave the siren on; TurnOffSiren works the same way
	/// from On.
	/// </summary>
	public void TurnOnSiren()
    {
        if (_carController.GetComponent<RCC_PoliceSiren>().sirenMode == RCC_PoliceSiren.SirenMode.Off) { TurnSiren(); }
    }
	
	public void TurnOffSiren()
    {
        if (_carController.GetComponent<RCC_PoliceSiren>().sirenMode == RCC_PoliceSiren.SirenMode.On) { TurnSiren(); }
    }
    
	/// <summary>
	/// Keeps the siren, its sound and the button color in step; the normal color was captured in
	/// InitCar.
	/// </summary>
	public void TurnSiren()
	{
        RCC_PoliceSiren policeCarSiren = _carController.GetComponent<RCC_PoliceSiren>();

        if (policeCarSiren.sirenMode == RCC_PoliceSiren.SirenMode.Off)
        {
            policeCarSiren.SetSiren(true);
            Singleton<GameController>.Instance.SoundsController.PlayPoliceSiren();
            _sirenButton.image.color = Color.red;
        }
        else
        {
            policeCarSiren.SetSiren(false);
            Singleton<GameController>.Instance.SoundsController.StopPoliceSiren();
            _sirenButton.image.color = _sirenButtonNormalColor;
        }
	}
	
	public void FillFuel()
    {
		_carController.fuelTank = _fuelCapacity;
	}
    
	/// <summary>
	/// Draws until the index differs from the current start point, so at least two start points are
	/// needed for the loop to end.
	/// </summary>
	public void RandomPositionRespawn()
	{
		int randomIndex = _playerStartPositionIndex;
        while (randomIndex == _playerStartPositionIndex) { randomIndex = Random.Range(0, _playerStartPositions.Length); }
        IsInCityLeftSide = randomIndex <= _pointsLeftLastIndex;
        _playerStartPositionIndex = randomIndex;
        Vector3 position = _playerStartPositions[_playerStartPositionIndex].position;
        position.y += 0.76f + CarController.GetComponent<Car>().OffsetInGarage;
        RespawnToPosition(position);
    }
    
	public void GoToPositionAndLookAtTarget(Vector3 position, Transform target)
	{
        position.y += 0.76f + CarController.GetComponent<Car>().OffsetInGarage;
        Transform closestPointTransform = _playerStartPositions.OrderBy(t => (position - t.position).sqrMagnitude).First();
        // Uses the sibling order of the start point nearest the new position as its index, so the
        // points must be ordered the same way among their siblings as in the array.
        IsInCityLeftSide = closestPointTransform.GetSiblingIndex() <= _pointsLeftLastIndex;
        RespawnToPosition(position, target);
    }
    
	/// <summary>
	/// Repairs the car, moves and turns it, then stops it so it does not keep its old momentum.
	/// </summary>
	public void RespawnToPosition(Vector3 position, Transform lookAt = null)
    {
        if (lookAt == null) { lookAt = _playerLookPosition; }
        RCC_Customization.Repair(_carController);
        _carController.transform.position = position;
        _carController.transform.LookAt(lookAt);
        BrakeCarImmediately();
    }

	/// <summary>
	/// Clears linear and angular velocity and holds brake and handbrake on.
	/// </summary>
	public void BrakeCarImmediately()
    {
        _carController.rigid.velocity = Vector3.zero;
        _carController.rigid.angularVelocity = Vector3.zero;
        _carController.brakeTorque = 2000;
        _carController.handbrakeInput = 1;
    }

	private bool HasFuel()
	{
		if (_carController.fuelTank > 0) { return true; }
		return false;
	}
}

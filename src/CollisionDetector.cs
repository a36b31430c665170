using System;
using UnityEngine;


/// <summary>
/// Detect player collision with objects
/// </summary>
public class CollisionDetector : MonoBehaviour
{
	private const string ROBBER_TAG = "Robber";
	private const string WATER_TAG = "Water";
	private const string ESCORT_VEHICLE_TAG = "EscortVehicle";
	private const string PEOPLE_TAG = "People";
	private const string LEFT_CITY_TAG = "LeftCity";
	private const string RIGHT_CITY_TAG = "RightCity";

	private Action _onCollisionWithRobber;
	private Action _onFallInWater;

	/// <summary>
	/// True from entering contact with a robber until the contact ends or the robber is gone.
	/// Update fires the robber callback on every frame in between.
	/// </summary>
	private bool _isCollisionWitRobber;
	private GameObject _robber;
	private float _enteringInWaterTime;
	private float _maxTimeInWater = 5f;
	#region Observe
	/// <summary>
	/// Each Subscribe method replaces the earlier callback rather than adding to it.
	/// </summary>
	public void SubscribeToOnCollisionWithRobber(Action onCollisionWithRobber)
	{
		_onCollisionWithRobber = onCollisionWithRobber;
	}
	public void SubscribeToOnFallInWater(Action onFallInWater)
	{
		_onFallInWater = onFallInWater;
	}
	#endregion

	#region Unity methods
	private void OnCollisionEnter(Collision other)
	{
		// The tags are checked one after another, not as exclusive cases.
		if(other.gameObject.CompareTag(ROBBER_TAG))
		{
			_isCollisionWitRobber = true;
			_robber = other.gameObject;
		}
		if(other.gameObject.CompareTag(ESCORT_VEHICLE_TAG))
		{
			Singleton<GameController>.Instance.MissionController.LoseWithWarningAndAction("Don't touch to escort vehicle",null);
		}
		if(other.gameObject.CompareTag(PEOPLE_TAG))
		{
			Singleton<GameController>.Instance.HandleTuchingPeople();
		}
	}

	private void OnCollisionExit(Collision other)
	{
		if(other.gameObject.CompareTag(ROBBER_TAG))
		{
			_isCollisionWitRobber = false;
		}
	}

	private void OnTriggerEnter(Collider other)
	{
		if(other.gameObject.CompareTag(WATER_TAG))
		{
			FallInWater();
		}
		// The left and right city triggers set the side flag, and the trigger entered last decides
		// its value.
		if(other.gameObject.CompareTag(LEFT_CITY_TAG))
		{
			Singleton<GameController>.Instance.PlayerController.IsInCityLeftSide = true;
		}
		if(other.gameObject.CompareTag(RIGHT_CITY_TAG))
		{
			Singleton<GameController>.Instance.PlayerController.IsInCityLeftSide = false;
		}
	}
	#endregion

	private void FallInWater()
	{
		// There is no null check, so SubscribeToOnFallInWater must run before the player can reach
		// water.
		_onFallInWater();
	}

	private void Update()
	{
		// A destroyed robber sends no OnCollisionExit, so its contact ends with it.
		if(_robber == null) { _isCollisionWitRobber = false; }
		if(_isCollisionWitRobber)
		{
			// Runs once per frame while touching a robber and needs
			// SubscribeToOnCollisionWithRobber first.
			_onCollisionWithRobber();
		}
	}
}

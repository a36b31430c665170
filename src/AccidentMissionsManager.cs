/*
 * Spawns one car or plane accident at a time from a prefab picked at random by name under
 * Resources, and attaches a marker to it at the end of the frame. When no position is passed, a
 * spawn point is drawn from the part of the point list that matches the player's side of the city,
 * preferring points at least 300 units from the player's car. _currentAccident and _currentMarker
 * hold the live objects so RemoveCurrentAccident and HideMarker can clear them. The marker is
 * parented to the accident, so destroying the accident also removes the marker.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AccidentMissionsManager : MonoBehaviour {


	[SerializeField] string[] _carAccidentNames;
	[SerializeField] string[] _planeAccidentNames;

	[SerializeField] Transform[] _carAccidentPoints;
	[SerializeField] Transform[] _planeAccidentPoints;
	[SerializeField] GameObject _marker;

	GameObject _currentMarker;
	GameObject _currentAccident;

	/// <summary>
	/// Last index of the left-side car points: indices 0 to 10 (11 points) serve the left side and
	/// 11 to the array end the right side, so the inspector array must keep that order.
	/// </summary>
	int _carPointsLeftLastIndex = 10;
	/// <summary>
	/// Same split for plane points: indices 0 to 4 are the left side, 5 onward the right side.
	/// </summary>
	int _planePointsLeftLastIndex = 4;

	public void HideMarker()
	{
		if(_currentMarker != null)
		{
			// Only deactivates the marker; the object stays a child of the accident until the
			// accident is destroyed.
			_currentMarker.SetActive(false);
			_currentMarker = null;
		}
	}

	public void RemoveCurrentAccident()
	{
		if(_currentAccident != null)
		{
			Destroy(_currentAccident);
			_currentAccident = null;
		}
	}

	public Transform CreateCarAccident(Vector3 position = new Vector3())
	{
		// A zero vector means "choose a point", so this parameter can't place an accident exactly
		// at the world origin.
		if( position == new Vector3())
			position = GetCarAccidentPositionRelativeToPlayer();

		var accident = Resources.Load<GameObject>("CarAccidents/" + _carAccidentNames[UnityEngine.Random.Range(0, _carAccidentNames.Length)]);
		var obj = Instantiate(accident, position, Quaternion.identity);
		_currentAccident = obj;

		// _currentMarker stays unset until the coroutine resumes at the end of the frame, so a
		// HideMarker call in the same frame finds nothing to hide.
		StartCoroutine(createMarkerOnNextFrame(obj.transform));
		return obj.transform;
	}

	Vector3 GetCarAccidentPositionRelativeToPlayer()
	{
		var accidentPoint = (Transform) null;
		var farthestPoint = (Transform) null;
		var playerPoint = Singleton<GameController>.Instance.PlayerController.CarTransform;
		var distance = 0f;
		var tries = 0;
		// Draws until a point of the player's side lies 300 units away; after 100 draws the
		// farthest one drawn is taken, so a side with no such point cannot freeze the game.
		while (distance < 300f && tries++ < 100)
		{
			if (Singleton<GameController>.Instance.PlayerController.IsInCityLeftSide)
				accidentPoint = _carAccidentPoints[UnityEngine.Random.Range(0, _carPointsLeftLastIndex + 1)];
			else
				accidentPoint = _carAccidentPoints[UnityEngine.Random.Range(_carPointsLeftLastIndex + 1, _carAccidentPoints.Length)];

			distance = Vector3.Distance(accidentPoint.position, playerPoint.position);
			if (farthestPoint == null || distance > Vector3.Distance(farthestPoint.position, playerPoint.position))
				farthestPoint = accidentPoint;
		}
		// On an early exit the last drawn point is also the farthest, because every earlier draw
		// was under 300; e.g. draws at 120, 250 and 340 return the 340 point.
		return farthestPoint.position;
	}


	public Transform CreatePlaneAccident(Vector3 position = new Vector3())
	{
		if(position == new Vector3())
			position = GetPlaneAccidentPositionRelativeToPlayer();

		var accident = Resources.Load<GameObject>("PlaneAccidents/" + _planeAccidentNames[UnityEngine.Random.Range(0, _planeAccidentNames.Length)]);
		var obj = Instantiate(accident, position, Quaternion.identity);
		_currentAccident = obj;

		StartCoroutine(createMarkerOnNextFrame(obj.transform));

		return obj.transform;
	}


	Vector3 GetPlaneAccidentPositionRelativeToPlayer()
	{
		var accidentPoint = (Transform) null;
		var farthestPoint = (Transform) null;
		var playerPoint = Singleton<GameController>.Instance.PlayerController.CarTransform;
		var distance = 0f;
		var tries = 0;
		// Draws until a point of the player's side lies 300 units away; after 100 draws the
		// farthest one drawn is taken, so a side with no such point cannot freeze the game.
		while (distance < 300f && tries++ < 100)
		{
			if (Singleton<GameController>.Instance.PlayerController.IsInCityLeftSide)
				accidentPoint = _planeAccidentPoints[UnityEngine.Random.Range(0, _planePointsLeftLastIndex + 1)];
			else
				accidentPoint = _planeAccidentPoints[UnityEngine.Random.Range(_planePointsLeftLastIndex + 1, _planeAccidentPoints.Length)];

			distance = Vector3.Distance(accidentPoint.position, playerPoint.position);
			if (farthestPoint == null || distance > Vector3.Distance(farthestPoint.position, playerPoint.position))
				farthestPoint = accidentPoint;
		}
		return farthestPoint.position;
	}
		

	IEnumerator createMarkerOnNextFrame(Transform parent)
	{
		// Waits for the end of the current frame before parenting the marker to the new accident.
		yield return new WaitForEndOfFrame();
		_currentMarker = Instantiate(_marker, parent);
	}
}

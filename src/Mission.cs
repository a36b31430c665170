/*
 * Describes one mission from inspector data: its type, texts, duration, reward and win target,
 * plus cause and profile strings drawn at random from lists. The type predicates group MissionType
 * values. Ambulance escort types count both as ambulance missions and as escort missions.
 */
using UnityEngine;

[System.Serializable]
public class Mission {

	public MissionType type;

	[SerializeField] string[] causes;
	[SerializeField] string[] profiles;

	public string name;
	public string objective;
	public int durationInSeconds;
	public int reward;
	public int winTarget;
	public string longInfo;
	public string shortInfo;
	public string failedText;

	/// <summary>
	/// Cached random picks; Clear resets them so the next read draws again.
	/// </summary>
	string cause;
	string profile;

	public string Cause
	{
		get
		{
			// An empty list stores an empty string, which fails this check on every read, so the
			// getter keeps returning empty without a cached pick.
			if (string.IsNullOrEmpty(cause))
			{
				if (causes == null || causes.Length == 0)
				{
					cause = string.Empty;
				}
				else
				{
					cause = causes[Random.Range(0, causes.Length)];
				}
			}
			return cause;
		}
	}

	public string Profile
	{
		get
		{
			if (string.IsNullOrEmpty(profile))
			{
				if (profiles == null || profiles.Length == 0)
				{
					profile = string.Empty;
				}
				else
				{
					profile = profiles[Random.Range(0, profiles.Length)];
				}
			}
			return profile;
		}
	}
		
	public bool IsAccidentMission
	{
		get { return type == MissionType.CAR_ACCIDENT || type == MissionType.PLANE_ACCIDENT; }
	}

	public bool IsAmbulanceMission
	{
		get { return type == MissionType.AMBULANCE_ESCORT_WITH_CAR_ACCIDENT || type == MissionType.AMBULANCE_ESCORT_WITH_PLANE_ACCIDENT; }
	}

	public bool IsSpeedTraining
	{
		get { return type == MissionType.SPEED_TRAINING;}
	}

	public bool IsArrest
	{
		get { return type == MissionType.ARREST;}
	}

	public bool IsEscort
	{
		get { return type == MissionType.ESCORT ||
		          type == MissionType.AMBULANCE_ESCORT_WITH_CAR_ACCIDENT ||
		          type == MissionType.AMBULANCE_ESCORT_WITH_PLANE_ACCIDENT ||
		          type == MissionType.FIRE_ESCORT ||
		          type == MissionType.ARMY_ESCORT ||
		          type == MissionType.BANK_TRUCK_ESCORT ||
		          type == MissionType.SWAT_ESCORT;  }
	}
		
		
	public void Clear()
	{
		// Call between runs of the mission to get a fresh cause and profile.
		cause = null;
		profile = null;
	}
}

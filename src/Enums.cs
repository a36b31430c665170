/// <summary>
/// Graphics level chosen in settings; the value is the quality toggle's index.
/// </summary>
public enum GraphicsQuality
{
	LOW,
	MEDIUM,
	HIGH
}

/// <summary>
/// Car control mode; the value is the RCC mobile controller's mode index.
/// </summary>
public enum ControlMode
{
	TOUCH,
	WHEEL,
	TILT
}

public enum MissionType
{
	ARREST,
	ESCORT,
	CAR_ACCIDENT,
	PLANE_ACCIDENT,
	SPEED_TRAINING,
	AMBULANCE_ESCORT_WITH_CAR_ACCIDENT,
	AMBULANCE_ESCORT_WITH_PLANE_ACCIDENT,
	FIRE_ESCORT,
	ARMY_ESCORT,
	CHECKPOINTS_TRAINING,
	BANK_TRUCK_ESCORT,
	SWAT_ESCORT
}

/// <summary>
/// Holds one AI car's per-frame control values (acceleration, brake, steering axes, nitro,
/// handbrake), speed and RPM readings, raycast adjustments and reverse-intent state, as one
/// serializable record.
/// </summary>
[System.Serializable]
public class AICarInputs
{

    public float InputAcceleration;

    public float InputBrake;

    public float InputHorizontal;

    public float InputVertical;

    public float InputNitro;

    public bool IsHandbrakeActive;

    public float Speed;

    public float SpeedPercent;

    public float WantedRPM;

    public float RPMPercent;

    public float RaycastHorizontalAdjustment;

    public float RaycastSpeedAdjustment;

    public bool WantToReverse;

    public float WantToReverseTimer;
}

// Stand-in for Realistic Car Controller's car (a car physics asset that can't be had here): no physics, the car drives straight at the wanted speed.
using UnityEngine;

public class RCC_CarControllerV3 : MonoBehaviour
{
    public float maxspeed = 220f, engineTorque = 2000f, brakeTorque = 2000f, handbrakeInput;
    public bool canControl = true, engineRunning = true;
    public bool useFuelConsumption;
    public float fuelTankCapacity = 62f, fuelTank = 62f, fuelConsumptionRate = 0.1f;
    public bool tractionHelper, steeringHelper;
    public float tractionHelperStrength = 0.1f, steerHelperLinearVelStrength = 0.1f, steerHelperAngularVelStrength = 0.1f;
    public Rigidbody rigid;

    float _wantedSpeed;
    // Host hook: the km/h the player asks for (typed `drive KMH`); setting it releases the handbrake.
    public float wantedSpeed { get { return _wantedSpeed; } set { _wantedSpeed = value; handbrakeInput = 0f; } }

    public float speed => rigid != null ? rigid.velocity.magnitude * 3.6f : 0f;

    public void SetEngine(bool state) { engineRunning = state; }
    public void SetCanControl(bool state) { canControl = state; }

    void Awake() { rigid = GetComponent<Rigidbody>(); }

    void Update()
    {
        if (rigid == null) rigid = GetComponent<Rigidbody>();
        if (rigid == null) return;
        var ai = GetComponent<RCC_AICarController>();
        if (ai == null || !ai.enabled)
        {
            bool drives = canControl && engineRunning && handbrakeInput <= 0f;
            rigid.velocity = drives ? Flat(transform.forward) * Mathf.Min(_wantedSpeed, maxspeed) / 3.6f : Vector3.zero;
        }
        if (useFuelConsumption && engineRunning && rigid.velocity.sqrMagnitude > 0.0001f)
        {
            fuelTank = Mathf.Max(0f, fuelTank - fuelConsumptionRate * Time.deltaTime);
            if (fuelTank <= 0f) SetEngine(false);
        }
    }

    // Cars keep to the ground: motion is level whatever way LookAt tilted the body.
    internal static Vector3 Flat(Vector3 v) { v.y = 0f; return v.sqrMagnitude > 1e-8f ? v.normalized : Vector3.zero; }
}

/*
 * Serializable setup for an AI car: wheel transforms and colliders, their starting rotations, tyre
 * stiffness, drag, damage taken, and driving limits for steering, speed, slip and force. The
 * constructor supplies the defaults.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public partial class AICarVehicleConfig
{

    public List<Transform> WheelTransforms;

    public List<Vector3> FrontWheelsInitalRotations;

    public List<Vector3> RearWheelsInitialRotations;

    public List<WheelCollider> FrontWheels;

    public List<WheelCollider> RearWheels;

    public float ForwardStiffness;

    public float SidewaysStiffness;

    public float RigidbodyDrag;

    public float DamageTaken;

    [Header("Control Related Config")]
    public float MaxSteer;

    public float MaxSpeed;

    public float SpeedPercentLimitSteer;

    public float MaxSteerLimit;

    public float Slip;

    public float Drag;

    public float ForceAmount;

    /// <summary>
    /// Creating all five lists here means a fresh instance never has null wheel collections.
    /// ForwardStiffness, SidewaysStiffness and DamageTaken are not set here and stay at 0. When
    /// Unity deserializes an instance, the serialized values replace these defaults.
    /// </summary>
    public AICarVehicleConfig()
    {
        this.WheelTransforms = new List<Transform>();
        this.FrontWheelsInitalRotations = new List<Vector3>();
        this.RearWheelsInitialRotations = new List<Vector3>();
        this.FrontWheels = new List<WheelCollider>();
        this.RearWheels = new List<WheelCollider>();
        RigidbodyDrag = 0.05f;
        MaxSteer = 20;
        MaxSpeed = 80;
        SpeedPercentLimitSteer = 0.7f;
        MaxSteerLimit = 0.9f;
        Slip = 1;
        Drag = 1;
        ForceAmount = 5500;
    }
}

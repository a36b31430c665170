/*
 * Tracks an AI car's navigation progress: current path and corner indices, path and arrival flags,
 * the generated waypoint list and the arrival radius.
 */
using System.Collections.Generic;
using UnityEngine.AI;
using UnityEngine;

[System.Serializable]
public partial class AICarVehicleData
{
    public int CurPathId;

    public int CornerId;

    public bool HasReachedDestination;

    public bool HasPathGenerated;

    public List<Vector3> GeneratedPath;

    /// <summary>
    /// Path is not set here and stays null until assigned. Being a property, Unity does not
    /// serialize it.
    /// </summary>
    public AICarVehicleData()
    {
        this.GeneratedPath = new List<Vector3>();
        DistanceToReachWaypoint = 15;
    }
    public NavMeshPath Path { get; set; }

    public float DistanceToReachWaypoint;
}

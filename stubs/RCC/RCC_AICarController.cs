// Stand-in for Realistic Car Controller's AI driver and waypoint path (car physics asset that can't be had here).
using System.Collections.Generic;
using UnityEngine;

public class RCC_AICarController : MonoBehaviour
{
    public RCC_AIWaypointsContainer waypointsContainer;
    public int currentWaypoint;

    /// <summary>
    /// Unlike RCC's AI, which steers and throttles the car through its inputs, this stub turns the
    /// car straight at the next waypoint and sets its velocity to maxspeed, with no acceleration.
    /// </summary>
    void Update()
    {
        var car = GetComponent<RCC_CarControllerV3>();
        if (car == null || car.rigid == null) return;
        var points = waypointsContainer != null ? waypointsContainer.waypoints : null;
        if (!car.engineRunning || !car.canControl || car.handbrakeInput > 0f || points == null || points.Count == 0)
        {
            car.rigid.velocity = Vector3.zero;
            return;
        }
        float v = car.maxspeed / 3.6f;
        float reach = Mathf.Max(5f, v * Mathf.Max(Time.deltaTime, Time.unscaledDeltaTime));
        Vector3 to = Vector3.zero;
        for (int tries = 0; tries <= points.Count; tries++)
        {
            if (currentWaypoint < 0 || currentWaypoint >= points.Count) currentWaypoint = 0;
            to = points[currentWaypoint].position - transform.position;
            to.y = 0f;
            if (to.magnitude > reach) break;
            currentWaypoint = (currentWaypoint + 1) % points.Count;
        }
        if (to.sqrMagnitude > 1e-6f) transform.LookAt(transform.position + to);
        car.rigid.velocity = RCC_CarControllerV3.Flat(to) * v;
    }
}

public class RCC_AIWaypointsContainer : MonoBehaviour
{
    public List<Transform> waypoints
    {
        get
        {
            var list = new List<Transform>();
            for (int i = 0; i < transform.childCount; i++) list.Add(transform.GetChild(i));
            return list;
        }
    }
}

/*
 * Trigger on a roundabout path. A start point hands each entering obstacle its waypoint path and
 * clears IsKinematic, and an end point sets it again; Init must run first.
 */
using Dralavel;
using UnityEngine;

public class ObstacleTurnaroundPoint : MonoBehaviour
{
    Vector3[] wayPoints;

    [SerializeField]
    bool isStart = true;

    public void Init(Vector3[] wayPoints) => this.wayPoints = wayPoints;

    void OnTriggerEnter(Collider col)
    {
        if (!col.gameObject.CompareTag("Obstacle")) return;
        Obstacle obstacle = (Obstacle)col.GetComponent<MapModel>().MapObj;
        if (!isStart)
        {
            obstacle.IsKinematic = true;
            return;
        }
        obstacle.IsKinematic = false;
        obstacle.WayPointMover.Init(wayPoints);
    }
}

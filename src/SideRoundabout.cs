/*
 * Sets up a roundabout side piece from a floor's level data. Its first two free parameters become
 * the yaw angles of the start and end obstacle transforms, and the third becomes the speed of a
 * pooled obstacle spawner placed at obstaclePosTrans. It then builds an arc of waypoints around
 * the centre and hands them to the start turnaround point. It also puts ground at the floor's end
 * and, once the object is active, deactivates obstacles within radius of the centre. Activate must
 * run before OnDeactivate or OnCrash, because those use the spawner it stores.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class SideRoundabout : BaseSide
{
    /// <summary>
    /// Angle in degrees, read from freeParam1; it sets the start obstacle's rotation, and 180 plus
    /// this value starts the turnaround arc.
    /// </summary>
    private int startAngle;
    private int endAngle;
    [SerializeField] private Transform startObstacleTrans;
    [SerializeField] private Transform endObstacleTrans;
    
    /// <summary>
    /// Used as the arc radius in GetRoundPoint and as the sphere radius for clearing obstacles.
    /// </summary>
    [SerializeField] private float radius = 25f;
    [SerializeField] private bool isDebugView;

    private float sideRoadLength = 7f;

    /// <summary>
    /// Reset in Activate so that each activation forwards at most one crash to the spawner.
    /// </summary>
    private bool isCrash = false;
    [SerializeField] private ObstacleTurnaroundPoint startObstacleTurnaroundPoint;
    [SerializeField] private ObstacleTurnaroundPoint endObstacleTurnaroundPoint;
    
    private PlayerMover playerMover;

    private ObstacleSpawner obstacleSpawner;
    [SerializeField] private Transform obstaclePosTrans;
    
    [SerializeField] private GameObject roundPart;

    public void Activate(BaseFloor floor, LevelTable.Floor floorInfo)
    {
        // Clears any rotation left from an earlier use, so the angles below apply from a known
        // orientation.
        transform.localRotation = Quaternion.Euler(Vector3.zero);

        isCrash = false;
        startAngle = floorInfo.freeParam1;
        endAngle = floorInfo.freeParam2;
        
        float speed = floorInfo.freeParam3;
        
        startObstacleTrans.transform.localRotation = Quaternion.Euler(Vector3.up * startAngle);
        endObstacleTrans.transform.localRotation = Quaternion.Euler(Vector3.up * endAngle);
        
        
        Transform spawnerTrans = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.ObstacleSpawner);
        spawnerTrans.SetPositionAndRotation(obstaclePosTrans.position, obstaclePosTrans.rotation);

        obstacleSpawner = spawnerTrans.GetComponent<ObstacleSpawner>();
        
        // The lambda is called for each spawn interval and returns a fresh random value between 1
        // and 3.
        obstacleSpawner.Activate(floor, speed, () => Random.Range(1f, 3f), false);
        
        // Shifts both angles by 180, starts at radius+2 with inner points 0.25 further out, and
        // lifts the whole path to 2.2 above this piece's position.
        Vector3[] tempPath = GetWayPoints(transform.position + Vector3.up * 2.2f, GetRoundPoint(startAngle + 180f, radius + 2f),
            startAngle + 180f,
            endAngle + 180f
            , 0.25f);
        startObstacleTurnaroundPoint.Init(tempPath);
        
       
        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(floor, floor.EndPos, SideType.Ground, false);
        
        // Clears obstacles from other floors that overlap the roundabout area.
        RemoveObstacle();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        obstacleSpawner.Deactivate();
        base.OnDeactivate();
    }

    /// <summary>
    /// Builds a 15-degree waypoint arc from one angle to the other, ending with two points leading
    /// outward. Example: from 0 to 90 gives wayPointCount 5, so the loop adds the 30 to 75 degree points.
    /// </summary>
    private Vector3[] GetWayPoints(Vector3 diff,Vector3 startPos, float from, float to, float radiusDiff)
    {
        List<Vector3> waypoints = new List<Vector3>();
        // Keeps the sweep going forward past 360; for example, from 300 to 30 becomes 300 to 390,
        // a 90 degree arc.
        if (to < from)
        {
            to += 360f;
        }
        
        // The minus one counts the first 15 degree step, which is added before the loop. If from
        // equals to, this is -1, the loop is skipped, and pos stays at from+15.
        int wayPointCount = (int)(Mathf.Abs(from - to) / 15f) - 1;
        
        waypoints.Add(diff + startPos);
        
        Vector3 pos = GetRoundPoint(from + 15, radius);
        // Puts a midpoint between the outer start point and the first ring point, which eases the
        // turn from radius+2 onto the ring.
        waypoints.Add(diff + Vector3.Slerp(startPos, pos, 0.5f));
        waypoints.Add(diff + pos);

        for (int i = 1; i < wayPointCount; i++)
        {
            float angle = from + ((i + 1) * 15f);
            
            pos = GetRoundPoint(angle, radius + radiusDiff);
            waypoints.Add(diff + pos);
        }
        
        // Exits the arc back at radius+2, with a midpoint from the last ring point so the path
        // leaves smoothly.
        Vector3 lastPos = GetRoundPoint(to, radius + 2);
        waypoints.Add(diff  + Vector3.Slerp(pos, lastPos, 0.5f));
        waypoints.Add(diff + lastPos);

        // Two more points at the end angle, at radius+5 and radius+10, carry the path straight
        // outward.
        waypoints.Add(diff + GetRoundPoint(to, radius + 5));
        waypoints.Add(diff + GetRoundPoint(to, radius + 10));
        
        return waypoints.ToArray();
    }

    private Vector3 GetRoundPoint(float angle, float radius)
    {
        // Maps the angle so that 0 gives the point at -Z times radius and 90 gives -X times
        // radius. The result is an XZ offset from the origin, and callers add the world position.
        angle = (-angle - 90f) * Mathf.Deg2Rad;
        return radius * new Vector3(Mathf.Cos(angle), 0, Mathf.Sin(angle));
    }

    public override void OnCrash()
    {
        if (isCrash)
        {
            return;
        }
        
        isCrash = true;
        obstacleSpawner.OnCrash();
    }

    private void RemoveObstacle()
    {
        StartCoroutine(ClearObstacle(radius));
    }

    protected IEnumerator ClearObstacle(float width)
    {
        // Waits while the object is inactive, then one more frame before the overlap query.
        while (gameObject.activeSelf == false)
        {
            yield return null;
        }
        yield return null;
        // Includes trigger colliders, so trigger-only obstacles on the Obstacle layer are cleared
        // too.
        Collider[] obstacles = Physics.OverlapSphere(transform.position, width, LayerMask.GetMask("Obstacle"), QueryTriggerInteraction.Collide);

        if (obstacles != null && obstacles.Length != 0)
        {
            int cnt = obstacles.Length;

            for (int i = 0; i < cnt; i++)
            {
                // Each hit is expected to carry a MapModel, whose MapObj is deactivated.
                MapModel map = obstacles[i].GetComponent<MapModel>();
                map.MapObj.Deactivate();
            }

        }
    }
}

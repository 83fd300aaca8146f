/*
 * Extends the billiards road with three single-lane roads that are activated, cleared and
 * deactivated together with it.
 */
using UnityEngine;

public class ThreeLaneRoad : BilliardsRoad
{
    [SerializeField] private SideSingleRoad leftRoad;
    [SerializeField] private SideSingleRoad centerRoad;
    [SerializeField] private SideSingleRoad rightRoad;

    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        
        // Each lane calls its own interval lambda, returning a random value between 1.8 and 4
        // seconds.
        leftRoad.Activate(this, () => Random.Range(1.8f, 4f));
        centerRoad.Activate(this, () => Random.Range(1.8f, 4f));
        rightRoad.Activate(this, () => Random.Range(1.8f, 4f));
        
        // Each lane clears obstacles using directAngle from the base road.
        leftRoad.RemoveObstacle(directAngle);
        centerRoad.RemoveObstacle(directAngle);
        rightRoad.RemoveObstacle(directAngle);
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        
        // The lanes are deactivated after the base road's own deactivation.
        leftRoad.Deactivate();
        centerRoad.Deactivate();
        rightRoad.Deactivate();
    }
}

/*
 * Runs one lane of traffic along Forward, with the heading chosen by isRightStraight. When it is
 * true, vehicles start 1.5 lane lengths ahead along Forward and face -Forward; when it is false,
 * the reverse. Activation places a few vehicles up front. A coroutine then keeps spawning taxis,
 * cars and buses until a crash, and each lane gets a random speed rate.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class SideSingleRoad : SideRoad
{
    protected bool isRightStraight;
    private float laneLength;

    public override void Activate(BaseFloor floor, System.Func<float> spawnInterval)
    {
        // Lane length comes from the floor's second free parameter and scales both the spawn
        // offset and the travel distance.
        laneLength = floor.MyFloorInfo.freeParam2;
        
        base.Activate(floor, spawnInterval);
        
        // Overrides any speed rate set by the base, giving each lane a random rate between 1 and
        // 1.4.
        speedRate = Mathf.Lerp(1f, 1.4f, Random.value);
    }

    public void UpdateIsRightStraight(bool isRight)
    {
        isRightStraight = isRight;
    }
    
    protected override void UpdateSideRoadColor()
    {
        if (sideFloor == null)
        {
            return;
        }

        sideFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    protected override IEnumerator SpawnObstacle(System.Func<float> interval)
    {
        // interval is called only once, so every spawn in this run of the coroutine waits the same
        // time.
        WaitForSeconds wait = new WaitForSeconds(interval());
        // A random delay of 0.3 to 1.5 seconds before the first spawn keeps lanes from spawning at
        // once.
        yield return new WaitForSeconds(Random.Range(0.3f, 1.5f));
        
        while (true)
        {
            if (isCrash)
            {
                yield break;
            }
            
            Vector3 spawnPos = GetMaxPos(isRightStraight, false);
            
            PutObstacle(spawnPos, isRightStraight);
            
            yield return wait;
        }
    }

    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        Vector3 retval = MyWorldPos + Vector3.up;

        // Offset is laneLength × 1.5; for example, a length of 4 puts spawns 6 units along
        // +Forward when isRight is true, or -Forward when it is false. isShift is ignored.
        retval -= Forward * laneLength * 3f * 0.5f * (isRight ? -1 : 1);
        
        return retval;
    }

    protected override IEnumerator PutFirstObstacle()
    {
        yield return null;
        yield return null;
        yield return null;
        
        // The integer form of Random.Range excludes the maximum, so 1 to 3 vehicles.
        int spawnCount = Random.Range(1, 4);
        
        Vector3 spawnPos = GetMaxPos(isRightStraight, false);

        for (int i = 0; i < spawnCount; i++)
        {
            // Each vehicle is 8 to 20 units further along its travel direction than the one
            // before.
            spawnPos += Forward * Random.Range(8f, 20f) * (isRightStraight ? -1 : 1);
            PutObstacle(spawnPos, isRightStraight);
            yield return null;
        }
    }

    protected override void PutObstacle(Vector3 spawnPos, bool isRight)
    {
        // The split is 25% taxi, 40% car and 35% bus. Each travels laneLength × 3.5.
        float rand = Random.value;
     
        if (rand < 0.25f)
        {
            SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.5f, speedRate);
        }
        else if (rand < 0.65f)
        {
            SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.5f, speedRate);
        }
        else
        {
            SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.5f, speedRate);
        }
    }

    private void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1f)
    {
        Obstacle obs = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(type).GetComponent<Obstacle>();
        
        obs.MoveWorldPos(spawnPos);
        
        // The facing sign matches GetMaxPos, so vehicles head back across the lane toward the
        // other end.
        obs.transform.forward = Forward * (isRight ? -1 : 1);
        
        obs.Init(myFloor, distance, speedRate);
    }
}

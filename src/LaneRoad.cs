/*
 * Lane floor that sends vehicles along its own Forward. Activation starts a loop that spawns one
 * obstacle every 1.5–3 s until a crash, plus a one-off pass that places one to three obstacles
 * ahead of the start. Each obstacle starts from GetMaxPos, is rolled as a taxi, car or bus, and is
 * given a travel distance of 3.3 times laneLength.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class LaneRoad : BaseFloor
{
    int laneLength;
    bool isRightStraight;
    protected bool isCrash = false;

    int currentLevel;

    Coroutine obstacleCor;
    protected override Vector3 GetMaxPos(bool isRight, bool isShift = true)
    {
        var pos = MyWorldPos + Vector3.up * 0.02f;
        // Both arguments are ignored; the point lies half of laneLength*3 behind the centre, so
        // laneLength 10 puts it 15 units back.
        pos -= Forward * laneLength * 3 * 0.5f;
        return pos;
    }

    protected override void SpawnObstacle(SpawnerType type, Vector3 spawnPos, bool isRight, float distance, float speedRate = 1)
    {
        var obj = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
        obj.MoveWorldPos(spawnPos);
        obj.transform.forward = Forward;
        obj.Init(this, distance, speedRate); 
    }

    public void RemoveObstacle(int angle)
    {
        StartCoroutine(ClearObstacle(roadWidth, angle));
    }

    public void SetRoadLength(int length) => laneLength = length;

    protected override void OnActivate()
    {
        base.OnActivate();
        // The handle is kept so OnDeactivate can stop the loop; the first-obstacle routine ends by
        // itself.
        obstacleCor = StartCoroutine(SpawnObstacle());
        StartCoroutine(PutFirstObstacle());
    }

    protected override void OnDeactivate()
    {
        if (obstacleCor != null)
        {
            StopCoroutine(obstacleCor);
        }
        base.OnDeactivate();
    }
    IEnumerator SpawnObstacle()
    {
        yield return new WaitForSeconds(Random.Range(0.3f, 1.5f));
        // isCrash is read after each wait, so setting it stops the loop before the next spawn.
        while (!isCrash)
        {
            var spawnPos = GetMaxPos(isRightStraight, false);
            PutObstacle(spawnPos, isRightStraight);
            yield return new WaitForSeconds(Random.Range(1.5f, 3f));
        }
    }

    IEnumerator PutFirstObstacle()
    {
        yield return null; yield return null; yield return null;

        // The int overload excludes 4, so count is 1, 2 or 3.
        int count = Random.Range(1, 4);
        Vector3 spawnPos = GetMaxPos(isRightStraight, false);
        for (int i = 0; i < count; i++)
        {
            // Offsets add up, so gaps of 10, 15 and 8 place obstacles 10, 25 and 33 units ahead.
            spawnPos += Forward * Random.Range(8f, 20f);
            PutObstacle(spawnPos, isRightStraight);
            yield return null;
        }
    }

    void PutObstacle(Vector3 spawnPos, bool isRight)
    {
        var rate = Random.value;
        var speed = Random.Range(1f, 1.3f);
        // Below level 30 the split is 30% taxi, 45% car and 25% bus; from 30 on it is 25%, 40% and
        // 35%.
        if (currentLevel < 30)
        {
            if (rate < 0.3f)
            {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speed);
            }
            else if (rate < 0.75f)
            {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speed);
            }
            else
            {
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speed);
            }
        }
        else
        {
            if (rate < 0.25f)
            {
                SpawnObstacle(SpawnerType.Taxi, spawnPos, isRight, laneLength * 3.3f, speed);
            }
            else if (rate < 0.65f)
            {
                SpawnObstacle(SpawnerType.Car, spawnPos, isRight, laneLength * 3.3f, speed);
            }
            else
            {
                SpawnObstacle(SpawnerType.Bus, spawnPos, isRight, laneLength * 3.3f, speed);
            }
        }
    }
}

/*
 * Spawns traffic for one floor: taxis, cars and buses come from the shared pool at this object's
 * position, facing its forward, and are initialized with the owning floor. Activate starts a
 * repeating spawn loop with a random or caller-given interval, and may also place one to three
 * obstacles ahead at once. OnCrash ends the loop for good, while Deactivate only stops the current
 * loop.
 */
using System.Collections;
using Dralavel;
using UnityEngine;

public class ObstacleSpawner : MonoBehaviour {
    BaseFloor owner;
    Coroutine obstacleCor;

    float speedRate = 1f;

	float laneLength = 10f;

    int currentLevel;

    bool isCrash;
    private void Awake() {
        // Read once, so the vehicle mix chosen in Spawn stays fixed for this spawner's lifetime.
        currentLevel = LevelManager.Instance.ShownCurrentLevel;
    }

    public void Activate(BaseFloor owner, float speedRate, bool putFirstObstacle = true) {
        this.owner = owner;
        this.speedRate = speedRate;
        obstacleCor = StartCoroutine(SpawnObstacle(() => {
            // The default gap between spawns is a random 1.1–2.2 seconds, picked anew for each
            // spawn.
            return Random.Range(1.1f, 2.2f);
        }));
        if (putFirstObstacle) {
            StartCoroutine(PutFirstObstacle());
        }
    }

    public void Activate(BaseFloor owner, float speedRate, System.Func<float> interval, bool putFirstObstacle = true) {
        this.owner = owner;
        this.speedRate = speedRate;
        obstacleCor = StartCoroutine(SpawnObstacle(interval));
        if (putFirstObstacle) {
            StartCoroutine(PutFirstObstacle());
        }
    }

    public void Deactivate() {
        if (obstacleCor != null) {
            StopCoroutine(obstacleCor);
        }
    }

    IEnumerator SpawnObstacle(System.Func<float> interval) {
        // A random 0.3–2 second delay before the first spawn.
        yield return new WaitForSeconds(Random.Range(0.3f, 2f));
        // The flag is checked after each wait, so the loop exits once OnCrash has set it.
        while (!isCrash) {
            Spawn(transform.position);
            yield return new WaitForSeconds(interval());
        }
    }

    IEnumerator PutFirstObstacle() {
        // Waits three frames before placing the first obstacles.
        for (int i = 0; i < 3; i++) {
            yield return null;
        }
        // Integer Random.Range excludes its upper bound, so this gives 1 to 3 obstacles.
        int count = Random.Range(1, 4);
        var startPoint = transform.position;
        for (int i = 0; i < count; i++) {
            // Offsets add up, so three obstacles can reach up to 60 units ahead.
            startPoint += transform.forward * Random.Range(8f, 20f);
            Spawn(startPoint);
            yield return null;
        }
    }

    void Spawn(Vector3 spawnPos) {
        float rate = Random.value;
        // Below level 30: 30% taxi, 45% car, 25% bus; from level 30 on: 25% taxi, 40% car, 35%
        // bus.
        if(currentLevel < 30) {
            if (rate < 0.3f) {
                Spawn(SpawnerType.Taxi, spawnPos);
            }
            else if (rate < 0.75f) {
                Spawn(SpawnerType.Car, spawnPos);
            }
            else {
                Spawn(SpawnerType.Bus, spawnPos);
            }
        }
        else {
            if (rate < 0.25f) {
                Spawn(SpawnerType.Taxi, spawnPos);
            }
            else if (rate < 0.65f) {
                Spawn(SpawnerType.Car, spawnPos);
            }
            else {
                Spawn(SpawnerType.Bus, spawnPos);
            }
        }
    }

    void Spawn(SpawnerType type, Vector3 spawnPos) {
        var obstacle = ObjectPutter.Instance.PutObject(type).GetComponent<Obstacle>();
        obstacle.MoveWorldPos(spawnPos);
        obstacle.transform.forward = transform.forward;
        // The obstacle's range is 3.3 lane lengths, i.e. 33 units.
        obstacle.Init(owner, laneLength * 3.3f, speedRate);
    }

    public void OnCrash() {
        // Repeated crashes are ignored after the first.
        if (isCrash) {
            return;
        }
        isCrash = true;
        if(obstacleCor != null) {
            StopCoroutine(obstacleCor);
        }
    }
}

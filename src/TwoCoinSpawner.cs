/*
 * Attaches coins to obstacles instead of placing a row on Prepare. For each obstacle spawned on
 * its floor it places 0–3 coins in a line behind it, and each coin follows the obstacle at its own
 * offset. Prepare only stores the floor and skips the base counter reset.
 */
using UnityEngine;
using Dralavel;

public class TwoCoinSpawner : CoinSpawner {
    BaseFloor floor;
    float interval = 1.7f;
    public override void Prepare(BaseFloor myFloor) {
        floor = myFloor;
    }

    public override void OnSpawnObstacle(Obstacle obs) {
        float n = Random.value;
        int count = 0;
        // 20% none, 30% one, 30% two, 20% three.
        if(n < 0.2f) {
            count = 0;
        }
        else if(n < 0.5f) {
            count = 1;
        }
        else if(n < 0.8f) {
            count = 2;
        }
        else {
            count = 3;
        }
        Coin.Type type = Coin.Type.Normal;
        Vector3 spawnPos = obs.MyWorldPos;
        Vector3 step = obs.transform.forward * interval;

        for (int i = 0; i < count; i++) {
            Coin coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            // Each coin starts one further step back, 1.7 units apart along the obstacle's
            // forward.
            coin.transform.position = spawnPos - step;
            // Tracking offset grows with the index; the third coin follows 5.1 units behind.
            Vector3 trackOffset = -step * (i + 1);

            // Only the first coin can be big, with a 20% chance. It rides 1 unit up and 0.2 to one
            // side, while normal coins ride 0.5 up.
            if (i == 0 && Random.value < 0.2f) {
                coin.Activate(this, Coin.Type.Big);
                float obsXforward = obs.transform.forward.x;
                // When forward.x is exactly 0, the coin takes the same side as a positive x.
                if (0f <= obsXforward) {
                    coin.StartTrack(obs, trackOffset + Vector3.up * 1f - obs.transform.right * 0.2f);
                }
                else if (obsXforward < 0f) {
                    coin.StartTrack(obs, trackOffset + Vector3.up * 1f + obs.transform.right * 0.2f);
                }
            }
            else {
                coin.Activate(this, type);
                coin.StartTrack(obs, trackOffset + Vector3.up * 0.5f);
            }
            spawnPos -= step;
        }
    }
}

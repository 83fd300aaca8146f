/*
 * Places maxPutCount coins in a straight line along the floor's forward, starting one unit above
 * the floor position. The arc settings are ignored; the last coin is big when putBigCoinOnLast is
 * set.
 */
using Dralavel;
using UnityEngine;

public class ForwardCoinSpawner : CoinSpawner {
    protected override void PutCoin(BaseFloor myFloor) {
        Vector3 pos = myFloor.MyWorldPos + Vector3.up;
        Vector3 forward = myFloor.Forward;
        float interval = 2.5f;

        Vector3 currentPutPos = pos;
        for (int i = 0; i < maxPutCount; i++) {
            Coin.Type type = Coin.Type.Normal;
            if (i + 1 == maxPutCount && putBigCoinOnLast) {
                type = Coin.Type.Big;
            }
            Coin coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            coin.transform.position = currentPutPos;
            coin.Activate(this, type);
            // Fixed 2.5-unit steps, so five coins span 10 units from first to last.
            currentPutPos += forward * interval;
        }
    }
}

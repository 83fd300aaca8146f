/*
 * Places coins along the ground, stepping backward along world z from one unit above the floor
 * position. A downward raycast against the Floor layer finds each spot, and the coin is lifted off
 * the hit surface along that surface's up axis. When putBigCoinOnLast is set, the first coin is
 * the big one.
 */
using Dralavel;
using UnityEngine;

public class RideCoinSpawner : CoinSpawner {
    protected override void PutCoin(BaseFloor myFloor) {
        Vector3 pos = myFloor.MyWorldPos + Vector3.up;
        Vector3 forward = myFloor.Forward;
        float interval = 2f;

        Vector3 currentPutPos = pos;
        for (int i = 0; i < maxPutCount; i++) {
            // Get ground position
            Ray ray = new Ray(currentPutPos + Vector3.up * 10f, Vector3.down);
            int mask = LayerMask.GetMask("Floor");
            int rayMaxDistance = 30;
            // The ray starts 10 units up and reaches 30, so only ground within 20 units below the
            // point is found. A miss stops placement early, and then the praise count can never be
            // reached.
            if (!Physics.Raycast(ray, out RaycastHit hit, rayMaxDistance, mask)) {
                break;
            }
            Vector3 putPos = hit.point;
            Vector3 normal = hit.transform.up;
            putPos += normal * 0.5f;

            Coin.Type type = Coin.Type.Normal;
            // Despite the flag's name, the big coin here is the first one placed.
            if (i == 0 && putBigCoinOnLast) {
                type = Coin.Type.Big;
            }
            Coin coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            // A big coin sits one more unit up the surface normal than a normal coin.
            coin.transform.position = putPos + (type != Coin.Type.Big ? Vector3.zero : hit.transform.up);
            coin.Activate(this, type);
            currentPutPos -= Vector3.forward * interval;
        }
    }
}

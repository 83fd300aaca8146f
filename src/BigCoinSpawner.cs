/*
 * Lays big coins along the same two-part parabolic arc as CoinSpawner, with coins spaced farther
 * apart and raised by diffHeight. Every coin it places is big, and coins still report pickups to
 * the inherited counter.
 */
using UnityEngine;
using Dralavel;

public class BigCoinSpawner : CoinSpawner {
    [SerializeField] int diffHeight;

    protected override void PutCoin(BaseFloor myFloor) {
        // This overwrites the shared field on each call, so coins sit 5 units apart along the arc
        // instead of the base 2.5.
        coinInterval = 5f;

        // The start is half a road width along the floor's forward and 1.2 + diffHeight along its
        // up axis, so a diffHeight of 2 gives 3.2.
        Vector3 startPoint = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * (1.2f + diffHeight);
        if (myFloor.MySpawnerType == SpawnerType.River) {
            startPoint += Vector3.up * 0.5f;
        }
        Vector3 forward = myFloor.Forward;
        Vector3 horizontalForward = myFloor.Forward;
        horizontalForward.y = 0f;
        float currentPutedVal = 0f;
        Vector3 firstForward = (forward + Vector3.forward).normalized;
        float firstDeg = DralavelMath.VecToDeg(new Vector2(firstForward.z, firstForward.y));
        Vector3 firstHorizontalForward = firstForward;
        firstHorizontalForward.y = 0f;
        float firstMHPos = GetMaxHeightHorizontalPos(v0, firstDeg);

        Vector3 secondForward = (forward + Vector3.forward).normalized;
        float secondDeg = DralavelMath.VecToDeg(new Vector2(secondForward.z, secondForward.y));
        Vector3 secondHorizontalForward = secondForward;
        secondHorizontalForward.y = 0f;
        float secondMHPos = GetMaxHeightHorizontalPos(v0, secondDeg);
        for (int i = 0; i < maxPutCount; i++) {
            Vector3 pos = Vector3.zero;
            // Coins before the apex distance sit on the first arc; later ones continue on the
            // second arc from its apex, offset so spacing stays even.
            if (currentPutedVal < firstMHPos) {
                pos = DralavelMath.GetParabolaPos(v0, firstDeg, currentPutedVal, firstHorizontalForward);
            }
            else {
                pos = DralavelMath.GetParabolaPos(v0, secondDeg, secondMHPos + currentPutedVal - firstMHPos, secondHorizontalForward);
            }
            Coin coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            coin.transform.position = startPoint + pos;
            // The type is fixed to Big, so putBigCoinOnLast has no effect in this subclass.
            coin.Activate(this, Coin.Type.Big);
            currentPutedVal += coinInterval;
        }
    }
}

/*
 * Places a row of coins along a parabolic arc over a floor when the floor prepares it. It then
 * counts the pickups that its coins report back. When all maxPutCount coins have been collected
 * and hasPraise is set, it triggers the player's praise effect. Subclasses replace PutCoin with
 * other layouts but keep Prepare's counter reset and OnCollect.
 */
using UnityEngine;
using Dralavel;

public class CoinSpawner : BaseGimmick {
    /// <summary>
    /// Sets both how many coins are placed and how many pickups trigger the praise.
    /// </summary>
    [SerializeField] protected int maxPutCount = 5;
    [SerializeField] protected bool hasPraise;
    [SerializeField] protected bool putBigCoinOnLast;
    protected float v0 = 20f;
    protected float coinInterval = 2.5f;

    protected int collectCount;
    public override void Prepare(BaseFloor myFloor) {
        // Reset before placing, so each Prepare starts a fresh count for the new row of coins.
        collectCount = 0;
        PutCoin(myFloor);
    }

    protected virtual void PutCoin(BaseFloor myFloor) {
        // The arc starts half a road width along the floor's forward and 1.2 units up its axis,
        // plus 0.5 world up over rivers.
        Vector3 startPoint = myFloor.MyWorldPos + myFloor.Forward * myFloor.RoadWidth * 0.5f + myFloor.transform.up * 1.2f;
        if (myFloor.MySpawnerType == SpawnerType.River) {
            startPoint += Vector3.up * 0.5f;
        }
        Vector3 forward = myFloor.Forward;
        Vector3 horizontalForward = myFloor.Forward;
        horizontalForward.y = 0f;
        float currentPutedVal = 0f;
        // The floor's forward is blended with world forward; the arc angle comes from this
        // direction's z (horizontal) and y (vertical) parts.
        Vector3 firstForward = (forward + Vector3.forward).normalized;
        float firstDeg = DralavelMath.VecToDeg(new Vector2(firstForward.z, firstForward.y));
        Vector3 firstHorizontalForward = firstForward;
        firstHorizontalForward.y = 0f;
        // Horizontal distance from the arc start to its highest point for this launch speed and
        // angle.
        float firstMHPos = GetMaxHeightHorizontalPos(v0, firstDeg);

        Vector3 secondForward = (forward + Vector3.forward).normalized;
        float secondDeg = DralavelMath.VecToDeg(new Vector2(secondForward.z, secondForward.y));
        Vector3 secondHorizontalForward = secondForward;
        secondHorizontalForward.y = 0f;
        float secondMHPos = GetMaxHeightHorizontalPos(v0, secondDeg);
        for (int i = 0; i < maxPutCount; i++) {
            Vector3 pos = Vector3.zero;
            // Example: with the apex at 10, a coin at 12.5 is placed on the second arc at
            // secondMHPos + 2.5, just past its top.
            if (currentPutedVal < firstMHPos) {
                pos = DralavelMath.GetParabolaPos(v0, firstDeg, currentPutedVal, firstHorizontalForward);
            }
            else {
                pos = DralavelMath.GetParabolaPos(v0, secondDeg, secondMHPos + currentPutedVal - firstMHPos, secondHorizontalForward);
            }
            Coin coin = ObjectPutter.Instance.PutObject(SpawnerType.Coin).GetComponent<Coin>();
            coin.transform.position = startPoint + pos;
            Coin.Type type = Coin.Type.Normal;
            // Only the last coin can be big, and only when putBigCoinOnLast is set.
            if (i + 1 == maxPutCount && putBigCoinOnLast) {
                type = Coin.Type.Big;
            }
            coin.Activate(this, type);
            currentPutedVal += coinInterval;
        }
    }

    protected float GetMaxHeightHorizontalPos(float v0, float deg) {
        // Projectile range v0²·sin(2θ)/g; the apex lies at half of it. With v0 20 and 45°:
        // 400/9.81 ≈ 40.8, so the apex is at ≈ 20.4.
        float vectorMax = v0 * v0 * Mathf.Sin(Mathf.Deg2Rad * 2f * deg) / Mathf.Abs(Physics.gravity.y);
        return vectorMax * 0.5f;
    }

    public void OnCollect() {
        collectCount++;

        // Equality means the praise fires once, on the pickup that reaches maxPutCount; a layout
        // that places fewer coins never reaches it.
        if (collectCount == maxPutCount) {
            if (hasPraise) {
                PlayerEffect playerEffect = ((ThisGameManager)GameManager.Instance).Player.GetComponent<PlayerEffect>();
                playerEffect.OnPraise();
            }
        }
    }
}

/*
 * Moves a point once along a list of waypoints in straight lines. Init queues the points and
 * starts the first segment. Each GetNextPoint call advances by speed times frame time and takes
 * the next queued point when a segment ends.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

/// <summary>
/// ポイント移動の実装
/// 指定された座標を巡回することが出来る
/// </summary>
public class WayPointMover
{
    //移動点の保持者
    private Queue<Vector3> wayPointQueue = new Queue<Vector3>();

    //現在の巡回点
    private Vector3 currentPoint;
    //次の巡回点
    private Vector3 nextPoint;

    //次の巡回点までの距離
    private float currentLength;

    //割合加算分
    private float currentRatio;

    //初期化
    public void Init(Vector3[] wayPoints)
    {
        //巡回ポイントの保持
        wayPointQueue.Clear();
        // wayPoints must hold at least one point, because the first is dequeued right after.
        foreach (var point in wayPoints)
        {
            wayPointQueue.Enqueue(point);
        }

        //カーブの点の更新
        currentPoint = wayPointQueue.Dequeue();
        nextPoint = currentPoint;
        UpdateBezier();
    }

    //曲線パスの更新を行う
    private void UpdateBezier()
    {
        if (wayPointQueue.Count < 1)
        {
            return;
        }

        //割合加算分の初期化
        currentRatio = 0.0f;

        //カーブの点の更新
        currentPoint = nextPoint;
        nextPoint = wayPointQueue.Dequeue();

        //距離の取得
        currentLength = Vector3.Distance(currentPoint, nextPoint);
    }

    //次の座標を取得する
    public Vector3 GetNextPoint(float moveSpeed)
    {
        if (currentLength <= 0.0f)
        {
            //点の更新
            UpdateBezier();
            // A zero-length segment, such as one from two equal points in a row, is skipped, and
            // the start of the next segment is returned.
            return currentPoint;
        }

        //次の点へ進む
        currentRatio += moveSpeed / currentLength * Time.deltaTime;

        //次の点の作成
        var nextPos = Vector3.Lerp(currentPoint, nextPoint, currentRatio);

        // Speed 5 on a 10-unit segment adds 0.5 × deltaTime per frame, so the segment takes 2
        // seconds. The ratio restarts at 0 on the next segment, and after the last point, Lerp's
        // clamp returns that point on every call.
        if (1.0f <= currentRatio)
        {
            //点の更新
            UpdateBezier();
        }

        return nextPos;
    }
}

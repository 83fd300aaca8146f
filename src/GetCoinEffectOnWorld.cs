/*
 * A variant of the coin burst that resets each coin's local transform and animates it from its
 * parent's origin instead of from the passed start position.
 */
using System;
using UnityEngine;
using Dralavel;
using UnityEngine.UI;

[RequireComponent(typeof(Spawner))]
public class GetCoinEffectOnWorld : GetCoinEffect
{
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void PlayAnimation(ImageParts target, Vector3 start)
    {
        Vector2 offset = UnityEngine.Random.insideUnitCircle * circleDistance;
        // The offset alone is the end point, so start is ignored and coins spread around the local
        // origin.
        Vector3 end = new Vector3(offset.x, offset.y);

        target.transform.localScale = Vector3.one;
        target.transform.localRotation = Quaternion.identity;
        // Resetting scale, rotation and position makes each coin start from the same local state
        // whatever it held before.
        target.transform.localPosition = Vector3.zero;

        target.Activate();
        target.MovePosition(Vector2.zero, end, 0.5f, new Action(() =>
        {
            target.MovePosition(end, end, 0.1f, new Action(() =>
            {
                target.Deactivate();
            }));
        }));
    }
}

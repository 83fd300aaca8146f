/*
 * Spins each listed tire around its local x-axis every frame, in proportion to how far the car
 * moved since the previous frame. Activate caches the tire count and starting position and starts
 * the roll loop. Reactivate restarts the loop but reuses the cached count, so Activate must run
 * first. Deactivate only stops the loop.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TireControl : BaseCarParts
{
    [SerializeField]
    private List<Transform> tireTransList;

    private int tireCount;

    private Coroutine rollCor = null;

    private float rollSpeed = 80f;

    private Vector3 prevPos;

    public override void Activate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        // Resetting prevPos keeps the first frame from seeing the distance covered while inactive.
        prevPos = transform.position;
        tireCount = tireTransList.Count;
        rollCor = StartCoroutine(Roll());
    }

    public override void Deactivate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
    }

    public override void Reactivate()
    {
        if (rollCor != null)
        {
            StopCoroutine(rollCor);
        }
        prevPos = transform.position;
        rollCor = StartCoroutine(Roll());
    }

    private IEnumerator Roll()
    {
        while (true)
        {
            var currentPos = transform.position;
            // The squared distance moved in this frame, so the spin depends on frame time. A move
            // of 0.5 units gives 0.25/0.5 = 0.5, and about 0.71 units or more saturates at 1.
            var moveSpeedPow = (currentPos - prevPos).sqrMagnitude;
            prevPos = currentPos;
            var moveSpeedRate = Mathf.Clamp01(moveSpeedPow / 0.5f);

            for(int i = 0; i < tireCount; ++i)
            {
                // Rotates at most 80 degrees per frame, at full rate.
                tireTransList[i].Rotate(Vector3.right * rollSpeed * moveSpeedRate);
            }
            yield return null;
        }
    }
}

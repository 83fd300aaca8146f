/*
 * Plays a burst of 15 spawned coin images. Each flies from this element's anchored position to a
 * random point inside a circle, holds briefly, then deactivates.
 */
using System;
using UnityEngine;
using Dralavel;
using UnityEngine.UI;

[RequireComponent(typeof(Spawner))]
public class GetCoinEffect : uGUIParts
{
    protected Spawner spawner;

    //とびだす距離
    protected float circleDistance = 250f;

    protected override void Awake()
    {
        base.Awake();

        spawner = GetComponent<Spawner>();
    }

    public void PlayEffect()
    {
        for (int i = 0; i < 15; i++)
        {
            ImageParts image = spawner.Spawn().GetComponent<ImageParts>();
            PlayAnimation(image, MyAnchoredPos);
        }
    }

    protected virtual void PlayAnimation(ImageParts target, Vector3 start)
    {
        // The offset is a random point within radius circleDistance, so each coin lands up to 250
        // units from start.
        Vector2 offset = UnityEngine.Random.insideUnitCircle * circleDistance;
        Vector3 end = start + new Vector3(offset.x, offset.y);

        target.transform.localScale = Vector3.one;
        target.Activate();
        // After the 0.5-second flight, a 0.1-second move from end to end acts as a pause before
        // deactivation.
        target.MovePosition(start, end, 0.5f, new Action(() =>
        {
            target.MovePosition(end, end, 0.1f, new Action(() =>
            {
                target.Deactivate();
            }));
        }));
    }
}

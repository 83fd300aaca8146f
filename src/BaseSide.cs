/*
 * Base for floor sides, with empty crash and activation hooks.
 */
using UnityEngine;
using Dralavel;

public class BaseSide : MapObject
{
    public virtual void OnCrash()
    {
    }

    public virtual void Activate(BaseFloor floor, System.Func<float> spawnInterval)
    {
    }
}

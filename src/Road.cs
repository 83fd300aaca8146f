/*
 * Activates its side with a 1.5–4 spawn interval drawn per call and forwards crashes to it.
 */
using UnityEngine;
using Dralavel;

public class Road : AirSpace
{
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        mySide.Activate(this, () => Random.Range(1.5f,4));
    }

    public override void OnCrash()
    {
        mySide.OnCrash();
    }
}

/*
 * Places itself, then activates its side as a SideRoundabout with the floor row; crashes go to the
 * side.
 */
using UnityEngine;
using Dralavel;
public class ThroughRoundabout : AirSpace
{
    /// <summary>
    /// 配置
    /// </summary>
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        ((SideRoundabout)mySide).Activate(this, floorInfo);
    }

    public override void OnCrash()
    {
        mySide.OnCrash();
    }
}

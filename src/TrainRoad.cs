/*
 * Railway floor. Placement clears its crash flag and activates its side as a RailRoad, and OnCrash
 * forwards at most one crash to the side until the next placement.
 */
using UnityEngine;
public class TrainRoad : AirSpace, ITrainRoad
{
    bool isCrash;
    /// <summary>
    /// 配置
    /// </summary>
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        isCrash = false;
        ((RailRoad)mySide).Activate(this);
    }

    /// <summary>
    /// 無効化
    /// </summary>
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
    }

    public void SpawnTrain()
    {

    }

    public override void OnCrash()
    {
        if (isCrash) return;
        isCrash = true;
        mySide.OnCrash();
    }

}

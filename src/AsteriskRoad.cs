/*
 * Road for a three-way junction that lowers the center floor of its plain neighbours. After
 * placement the previous floor gets LowCenterFloorPos, and once linked the next floor does too,
 * but only when its line type is None or Normal. Such neighbours must be AirSpace, because
 * otherwise the cast throws.
 */
using UnityEngine;

/// <summary>
///     3つに分岐する交差点で使う道
/// </summary>
public class AsteriskRoad : Road
{
    #region life cycle

    /// <summary>
    ///     生成作業
    /// </summary>
    /// <param name="floorInfo">テーブル情報</param>
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        LineType prevLineType = PrevFloor.MyFloorInfo.lineType;
        if (prevLineType == LineType.None || prevLineType == LineType.Normal)
        {
            ((AirSpace)PrevFloor).LowCenterFloorPos();
        }
    }

    /// <summary>
    ///     次の地面を設定する
    /// </summary>
    /// <param name="nextFloor">次の地面</param>
    public override void SetNextFloor(BaseFloor nextFloor)
    {
        base.SetNextFloor(nextFloor);
        LineType nextLineType = nextFloor.MyFloorInfo.lineType;
        if (nextLineType == LineType.None || nextLineType == LineType.Normal)
        {
            ((AirSpace)nextFloor).LowCenterFloorPos();
        }
    }

    #endregion
}

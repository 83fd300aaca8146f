/*
 * Lays out a floor segment that is not driven on. On placement it asks the GroundManager singleton
 * for side scenery at EndPos, passing the serialized side type and a traffic-signal flag, then
 * paints the center floor with the environment's player road material. The flag is cleared on
 * every activation and read only in Place, so PutTrafficSignal has an effect only if it runs
 * between those two steps. The side object returned by placement is kept so that it can be
 * deactivated together with this floor.
 */
using UnityEngine;
using Dralavel;

/// <summary>
///     車走行以外で使われる地面
/// </summary>
public class AirSpace : BaseFloor
{
    #region inside field

    /// <summary>地面左右の生成種別</summary>
    [SerializeField] protected SideType sideType;

    /// <summary>地面左右に信号パネルを立てるか</summary>
    bool putTrafficSignal;

    /// <summary>
    /// Hides the base class member of the same name. UpdateCenterColor accepts it being unassigned,
    /// but LowCenterFloorPos requires it to be set.
    /// </summary>
    [SerializeField] protected new Renderer centerFloor;

    protected BaseSide mySide;

    #endregion

    #region life cycle

    /// <summary>
    ///     一度だけ実行
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
    }

    /// <summary>
    ///     盤面が表示状態になる前に実行
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();
        putTrafficSignal = false;
    }

    /// <summary>
    ///     盤面が非表示状態になる際に実行
    /// </summary>
    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        // mySide is null before the first Place, so a floor deactivated without having been placed
        // has no side to turn off.
        if (mySide != null)
        {
            mySide.Deactivate();
        }
    }

    /// <summary>
    ///     生成作業
    /// </summary>
    /// <param name="floorInfo">テーブル情報</param>
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        mySide = SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, EndPos, sideType, putTrafficSignal);
        UpdateCenterColor();
    }

    /// <summary>
    ///     中央の地面の色を更新する
    /// </summary>
    protected override void UpdateCenterColor()
    {
        if (centerFloor == null)
        {
            return;
        }

        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
    }

    /// <summary>
    ///     SOで指定された場合に信号パネルが立つようにする
    /// </summary>
    public void PutTrafficSignal()
    {
        putTrafficSignal = true;
    }

    /// <summary>
    ///     中央の地面の高さ調整
    /// </summary>
    public void LowCenterFloorPos()
    {
        if (centerFloor.transform.localPosition.y != -0.24f)
        {
            Vector3 newPos = centerFloor.transform.localPosition;
            newPos.y = -0.26f;
            centerFloor.transform.localPosition = newPos;
        }
    }

    #endregion
}

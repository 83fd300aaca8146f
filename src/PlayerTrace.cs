using UnityEngine;

/// <summary>
///     パワーアップ動作やブレーキの痕を管理する
/// </summary>
public class PlayerTrace : MonoBehaviour
{
    /// <summary>左右「の」タイヤ痕</summary>
    [SerializeField] TireTrace rightTrace;

    /// <summary>左右「の」タイヤ痕</summary>
    [SerializeField] TireTrace leftTrace;

    /// <summary>
    ///     タイヤ痕を有効化させる
    /// </summary>
    public void Activate()
    {
        rightTrace.Activate();
        leftTrace.Activate();
    }

    /// <summary>
    ///     タイヤ痕を無効化させる
    /// </summary>
    public void Deactivate()
    {
        rightTrace.Deactivate();
        leftTrace.Deactivate();
    }

    /// <summary>
    ///     タイヤ痕の線幅を更新する
    /// </summary>
    /// <param name="width">更新する線幅</param>
    public void UpdateLineWidth(float width)
    {
        rightTrace.UpdateLineWidth(width);
        leftTrace.UpdateLineWidth(width);
    }

    /// <summary>
    ///     タイヤ痕の位置を更新する
    /// </summary>
    /// <param name="dis">更新する座標</param>
    public void UpdateDistance(float dis)
    {
        rightTrace.UpdateDistance(dis);
        // The left mark gets the negative offset, so the two marks sit the same distance either
        // side of the centre.
        leftTrace.UpdateDistance(-dis);
    }
}

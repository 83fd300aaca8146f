using UnityEngine;

/// <summary>
///     タイヤ痕を作る
/// </summary>
[RequireComponent(typeof(TrailRenderer))]
public class TireTrace : MonoBehaviour
{
    TrailRenderer trail;

    void Awake()
    {
        trail = GetComponent<TrailRenderer>();
    }

    /// <summary>
    ///     タイヤ痕を生成する
    /// </summary>
    public void Activate()
    {
        // Clears old trail points before enabling it, so a new mark does not join onto the last
        // one.
        trail.Clear();
        trail.enabled = true;
    }

    /// <summary>
    ///     タイヤ痕を生成しない
    /// </summary>
    public void Deactivate()
    {
        trail.enabled = false;
    }

    /// <summary>
    ///     タイヤ痕の線幅を設定する
    /// </summary>
    /// <param name="width">更新する線</param>
    public void UpdateLineWidth(float width)
    {
        // Uses the same start and end width, so the mark has an even thickness.
        trail.startWidth = width;
        trail.endWidth = width;
    }

    /// <summary>
    ///     Z軸に干渉しないようにタイヤ痕の横位置を更新する
    /// </summary>
    /// <param name="dis">更新する座標</param>
    public void UpdateDistance(float dis)
    {
        Vector3 newPos = transform.localPosition;
        // Changes only the local x position, leaving y and z as they are.
        newPos.x = dis;
        transform.localPosition = newPos;
    }
}

using UnityEngine;

/// <summary>
///     テールランプ
/// </summary>
public class TailLight : MonoBehaviour
{
    SpriteRenderer[] lights;

    void Awake()
    {
        // Collects the child renderers once, so UpdateState switches all of them together.
        lights = GetComponentsInChildren<SpriteRenderer>();
    }

    /// <summary>
    ///     ランプの座標を更新する
    /// </summary>
    /// <param name="newPos">更新する座標</param>
    public void UpdatePosition(Vector3 newPos)
    {
        transform.localPosition = newPos;
    }

    /// <summary>
    ///     ランプの表示状態を更新する
    /// </summary>
    /// <param name="isShow">表示/非表示 のフラグ</param>
    public void UpdateState(bool isShow)
    {
        for (int i = 0; i < lights.Length; i++)
        {
            lights[i].enabled = isShow;
        }
    }
}

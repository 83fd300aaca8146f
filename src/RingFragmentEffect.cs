/*
 * Plays a fragment ring 0.3 units above its parent, sized by a float.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// 欠片の輪演出
/// </summary>
public class RingFragmentEffect : BaseEffect
{
    private void Start()
    {
        transform.localPosition = Vector3.up * 0.3f;
    }

    public override void PlayEffect<T>(T param)
    {
        //サイズを変更する
        var ringSize = MyEffect.shape;
        // Maps 0–20 onto a radius of 1–4.5, clamped: 10 gives 2.75, and 30 gives 4.5.
        ringSize.radius = Mathf.Lerp(
            1.0f,
            4.5f,
            (float)(object)param / 20.0f
            );

        Play();
    }
}

/*
 * Plays a radial burst 0.2 units above its parent, with the start size set from a float parameter.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// 放射状演出
/// </summary>
public class ExplodeCircleEffect : BaseEffect
{
    private void Start()
    {
        transform.localPosition = Vector3.up * 0.2f;
    }

    public override void PlayEffect<T>(T param)
    {
        //サイズを変更する
        var main = MyEffect.main;
        var startSize = main.startSize;
        // Needs a boxed float; an int argument fails the unboxing cast.
        startSize.constant = (float)(object)param;
        main.startSize = startSize;

        Play();
    }
}

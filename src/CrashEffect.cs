/*
 * Plays a crash particle burst tinted by a Gradient passed as the parameter.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// 衝突演出
/// </summary>
public class CrashEffect : BaseEffect
{
    //演出の再生を行う
    //param => 色の入ったグラデーション
    public override void PlayEffect<T>(T param)
    {
        var colorMain = MyEffect.main;
        var startSize = colorMain.startSize;
        
        // The parameter must be a Gradient; any other type fails this cast.
        var ringColor = (Gradient)(object)param;
        colorMain.startColor = new ParticleSystem.MinMaxGradient
        {
            mode = ParticleSystemGradientMode.Gradient,
            gradient = ringColor
        };

        Play();
    }
}

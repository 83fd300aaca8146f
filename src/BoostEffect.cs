/*
 * Switches a boost between two child effects. PlayEffect and ChangeForce(false) show the idle one,
 * ShowReplica and ChangeForce(true) show the run one, and StopEffect stops both.
 */
using UnityEngine;
using Dralavel;

/// <summary>
/// ブースト演出
/// </summary>
public class BoostEffect : BaseEffect
{
    [SerializeField]
    private BaseEffect idleEffect;

    [SerializeField]
    private BaseEffect runEffect;

    //強制的に一箇所にとどめておくのか
    private bool isForce;

    //演出を再生する
    public override void PlayEffect()
    {
        idleEffect.Play();
        runEffect.Stop();
    }

    //走ったの残像を出す
    public void ShowReplica()
    {
        idleEffect.Stop();
        runEffect.Play();
    }

    //効果を止める
    public void StopEffect()
    {
        idleEffect.Stop();
        runEffect.Stop();
    }

    //色を更新する
    public void UpdateColor(Gradient newColor)
    {
        var newMinMaxColor = new ParticleSystem.MinMaxGradient();
        newMinMaxColor.mode = ParticleSystemGradientMode.Gradient;
        newMinMaxColor.gradient = newColor;

        // The main module is a handle onto the particle system, so setting startColor on this
        // local copy changes MyEffect directly.
        var main = MyEffect.main;
        main.startColor = newMinMaxColor;
    }

    //エフェクトが効きっぱなしにならないように変更する
    public void ChangeForce(bool _isForce)
    {
        // isForce starts false, so a first ChangeForce(false) does nothing.
        if (isForce == _isForce)
        {
            //同一切り替えは弾く
            return;
        }

        isForce = _isForce;
        if (isForce)
        {
            idleEffect.Stop();
            runEffect.Play();
        }
        else
        {
            idleEffect.Play();
            runEffect.Stop();
        }
    }
}

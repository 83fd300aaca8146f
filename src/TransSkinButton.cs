/*
 * A button shown only when the unlock-random button reports it can be used on this view. While
 * active it pulses and sparkles. The appeal loop starts on activation, restarts if activation
 * repeats, and stops on deactivation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using UnityEngine.UI;
using TMPro;

public class TransSkinButton : ButtonParts
{
    [SerializeField]
    private KagayakiEffect kagayakiEffect;

    [SerializeField]
    private UnlockRandomButton unlockRundomButton;

    private Coroutine appealCor;

    protected override bool CanActivate()
    {
        // Whether this button appears rests entirely on the unlock button's check.
        return unlockRundomButton.CanUseOnView();
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        // Stopping before starting keeps a single appeal loop.
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        Stop();
    }

    private void Stop()
    {
        if (appealCor is not null)
            StopCoroutine(appealCor);
    }

    /// <summary>
    /// Each cycle waits 0.5 seconds, scales from 1 to 1.15 over 0.6 seconds, sparkles, then waits 3
    /// seconds, until the button is inactive.
    /// </summary>
    IEnumerator Appeal()
    {
        while (true)
        {
            if (!IsActive)
                break;

            //0.5F続けてUIを出現させる
            yield return new WaitForSeconds(0.5f);

            //サイズを大きくして、元に戻す
            //初回以降で追加
            ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.6f);

            //キラキラ用のコルーチン開始
            kagayakiEffect.ShowKagayaki(new Vector2(350, 120), 1f, 1.2f);

            //数秒開けて再度実行
            yield return new WaitForSeconds(3f);
        }
    }
}

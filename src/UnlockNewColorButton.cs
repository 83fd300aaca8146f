/*
 * A button that pulses and sparkles in a loop. ShowButton starts the loop. Deactivation or a
 * direct Stop call ends it and also resets the sparkle position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using UnityEngine.UI;
using TMPro;

public class UnlockNewColorButton : ButtonParts
{
    [SerializeField]
    private KagayakiEffect kagayakiEffect;

    private Coroutine appealCor;

    protected override void OnActivate()
    {
        base.OnActivate();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        Stop();
    }

    public void Stop()
    {
        if (appealCor is not null)
            StopCoroutine(appealCor);

        kagayakiEffect.ResetPos();
    }

    public void ShowButton(int price)
    {
        // Stopping first keeps a single appeal loop when ShowButton is called again.
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    /// <summary>
    /// Each cycle waits one frame, scales from 1 to 1.15 over 0.6 seconds, sparkles, then waits 3
    /// seconds. The loop exits once the button is inactive.
    /// </summary>
    IEnumerator Appeal()
    {
        while (true)
        {
            if (!IsActive)
                break;

            //0.5F続けてUIを出現させる
            yield return null;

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

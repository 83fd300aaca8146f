/*
 * A priced coin button that, once shown, keeps pulsing its scale and playing a sparkle effect
 * until deactivated. ShowButton stores and displays the price, stops any earlier appeal loop and
 * starts a new one. Stop also resets the sparkle position.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using UnityEngine.UI;
using TMPro;

public class MoreCoinButton : ButtonParts
{
    [SerializeField]
    private KagayakiEffect kagayakiEffect;

    [SerializeField]
    private TextParts priceText;

    private Coroutine appealCor;

    public int MyPrice { get; private set; }
    protected override void Awake()
    {
        base.Awake();
    }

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
        MyPrice = price;
        priceText.UpdateText(MyPrice + string.Empty);

        // Stopping first keeps only one appeal loop running when ShowButton is called again.
        Stop();
        appealCor = StartCoroutine(Appeal());
    }

    /// <summary>
    /// Each cycle waits zero seconds, scales from 1 to 1.15 over 0.6 seconds, starts the sparkle,
    /// then waits 3 seconds.
    /// </summary>
    IEnumerator Appeal()
    {
        while (true)
        {
            // The loop ends on its own once the button is inactive, checked at the start of each
            // cycle.
            if (!IsActive)
                break;

            //0.5F続けてUIを出現させる
            yield return new WaitForSeconds(0f);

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

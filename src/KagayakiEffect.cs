/*
 * Sweeps a shine image across its parent. ShowKagayaki narrows the strip to a share of the given
 * size and starts a timed slide, and ResetPos cancels any slide and parks the image off to the
 * left.
 */
using UnityEngine;
using Dralavel;

public class KagayakiEffect : uGUIParts
{
    private ImageParts kagayakiImage;

    private RectTransform kagayakiRectTrans;

    private Coroutine kagayakiCor;

    protected override void Awake()
    {
        base.Awake();

        kagayakiImage = GetComponentInChildren<ImageParts>();
        kagayakiRectTrans = kagayakiImage.GetComponent<RectTransform>();
    }

    //位置を左側に持っていく
    public void ResetPos()
    {
        //瞬間移動のパラメータ
        if (kagayakiCor != null)
        {
            StopCoroutine(kagayakiCor);
        }

        // An x anchor of -0.5 puts the image half the parent's width beyond its left edge. Min and
        // max share this value, and a zero anchored position sits the image on that point.
        float posX = -0.5f;
        kagayakiRectTrans.anchorMin = new Vector2(posX, kagayakiRectTrans.anchorMin.y);
        kagayakiRectTrans.anchorMax = new Vector2(posX, kagayakiRectTrans.anchorMax.y);
        kagayakiRectTrans.anchoredPosition = Vector2.zero;
    }

    /// <summary>
    /// キラキラ演出を表示
    /// size=>幕のサイズ
    /// fillRate=>どのぐらい隠すのか
    /// duration => 滑らせる時間
    /// </summary>
    public void ShowKagayaki(Vector2 size, float fillRate, float duration = 1.2f)
    {
        //幕のサイズを割合分だけ変更
        size.x *= fillRate;
        // A size of (400, 100) with fillRate 0.25 becomes (100, 100).
        ChangeSize(size);

        //滑らせる
        ChangeKagayaki(duration);
    }

    //キラキラ演出を動かす
    private void UpdateKagayaki(AnimationCurve animationCurve, float currentRate)
    {
        //カーブがあれば補正する
        if (animationCurve != null)
        {
            currentRate = animationCurve.Evaluate(currentRate);
        }

        // Rate 0 starts left of the parent and rate 1 ends at 1.7, past its right edge; a rate of
        // 0.5 gives 0.6.
        float posX = Mathf.Lerp(-0.5f, 1.7f, currentRate);
        kagayakiRectTrans.anchorMin = new Vector2(posX, kagayakiRectTrans.anchorMin.y);
        kagayakiRectTrans.anchorMax = new Vector2(posX, kagayakiRectTrans.anchorMax.y);
        kagayakiRectTrans.anchoredPosition = Vector2.zero;
    }

    //キラキラ演出を滑らせる
    private void ChangeKagayaki(float duration, AnimationCurve curve = null)
    {
        // Non-positive durations become 0.001 so DoCoroutine always gets a positive time.
        if (duration <= 0.0f)
        {
            duration = 0.001f;
        }

        //既に動いている処理は止めておく
        if (kagayakiCor != null)
        {
            StopCoroutine(kagayakiCor);
        }

        // ShowKagayaki never passes a curve, so its slide is linear.
        kagayakiCor = StartCoroutine(
            DoCoroutine(
                duration,
                curve,
                UpdateKagayaki, null));
    }
}

/*
 * Shows a no-ads purchase button. It hides itself when the no-ads product is already owned. When a
 * purchase completes, it removes the banner ad and deactivates itself. Ownership is read only
 * once, in Start, so a purchase made later takes effect through OnPurchaseComplete.
 */
using HyperCasual.Ads;
using HyperCasual.Store.Purchase;
using Dralavel;
using UnityEngine;

public class AdsButton : ImageParts
{
    [SerializeField]
    private ImageParts button = null;

    [SerializeField]
    private PurchaseButton noAdsPurchaseButton = null;

    //購入処理の終了を待ってから反映するために前もって購入しているか判断
    private bool isEnable;

    private string unityProductIdForNoAds = "trafficrun-noads";

    public bool EnableNoAds
    {
        get => PurchaseManager.Instance.HasProduct(unityProductIdForNoAds);
    }

    void Start()
    {
        isEnable = EnableNoAds;

        if (isEnable)
            Deactivate();
    }

    //1ステージクリア後以降に表示
    protected override bool CanActivate()
    {
        // Offered only when no-ads was not owned at Start and the current level is above 0, so
        // from level 1 onward.
        return !isEnable && 0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
    }

    public void OnPurchaseComplete()
    {
        //バナー広告を非表示
        AdManager.Instance.DestroyBanner();

        //自分自身をDeactive
        Deactivate();
    }

    public void OnTapButton()
    {
        Vector2 start = Vector2.up * 15f;
        // Tap feedback: the button image slides from 15 units up to 5 units up over 0.125 seconds.
        button.MovePosition(start, start + Vector2.down * 10f, 0.125f);
    }
}

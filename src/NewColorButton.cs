/*
 * A button that reveals a new skin color after a rewarded video. It turns on while at least one
 * color is still locked and a video is loaded. While active, it slides in from the left and then
 * keeps pulsing its scale and showing the kagayaki effect until it is deactivated.
 */
using System.Collections;
using UnityEngine;
using Dralavel;
using HyperCasual.Ads;

public class NewColorButton : ButtonParts
{
    [SerializeField]
    SkinList skinList;

    Vector2 basePos;

    [SerializeField]
    KagayakiEffect kagayakiEffect;

    Coroutine appealCor;


    protected override void Awake()
    {
        base.Awake();
        basePos = rectTrans.anchoredPosition;
    }

    public void UpdateState(SkinDataManager.SkinSaveData saveData)
    {
        var unlockList = saveData.unlockList;
        // The first false entry activates the button and ends the scan. An all-true or empty list
        // deactivates it.
        for(int i=0; i<unlockList.Count; i++)
        {
            if(!unlockList[i])
            {
                Activate();
                return;
            }
        }
        Deactivate();
    }

    protected override bool CanActivate()
    {
        return AdManager.Instance.IsRewardBasedVideoLoaded();
    }

    protected override void OnActivate()
    {
        base.OnActivate();
        // Stopping any running appeal first keeps two loops from animating the button at the same
        // time.
        if(appealCor != null)
        {
            StopCoroutine(appealCor);
        }
        appealCor = StartCoroutine(Appeal());
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if(appealCor != null)
        {
            StopCoroutine(appealCor);
        }
    }

    IEnumerator Appeal()
    {
        var pos = basePos;
        // Only x is overwritten, so the slide starts at x -50 at the button's original height. It
        // reaches its base position over 0.5 s, and the pulsing starts 1.5 s after that.
        pos.x = -50f;
        MovePosition(pos, basePos, 0.5f);
        yield return new WaitForSeconds(1.5f);

        while(IsActive)
        {
            ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.6f);
            kagayakiEffect.ShowKagayaki(new Vector2(200f, 100f), 1f, 1.2f);
            yield return new WaitForSeconds(3f);
        }
    }

    protected override void OnClick()
    {
        AdManager.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetNewColorKey, _reward => {
            skinList.ShowNewColor();
            // After a reward, the button stays visible only if another video is already loaded.
            if(!CanActivate())
            {
                Deactivate();
            }
        },
        _error =>
        {

        });
    }
}

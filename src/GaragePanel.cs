/*
 * Connects the garage screen's skin list, coin display, random-unlock button and coin effect.
 * Prepare passes skin data to the list before Show runs. Hide turns off the coin text and the
 * button but leaves the list alone. Coins are spent on a random unlock or earned by watching a
 * rewarded video.
 */
using UnityEngine;
using Dralavel;
using HyperCasual.Save;
using HyperCasual.Effectors;
using HyperCasual.Ads;

public class GaragePanel : MonoBehaviour
{
    [SerializeField]
    CurrentCoinText currentCoinText;

    [SerializeField]
    SkinList skinList;

    [SerializeField]
    UnlockRandomButton unlockRandomButton;

    [SerializeField]
    GetCoinEffect coinEffect;

    public void Prepare(SkinInfo info)
    {
        skinList.Prepare(info);
    }

    public void Show()
    {
        skinList.Show();
        currentCoinText.Activate();
        unlockRandomButton.Activate();
    }

    public void Hide()
    {
        currentCoinText.Deactivate();
        unlockRandomButton.Deactivate();
    }

    public void OnTapRandomUnlock()
    {
        if(!MoneyManager.Instance.IsEnoughMoney(unlockRandomButton.CurrentPrice))
        {
            //連打対策
            return;
        }
        if (!skinList.CanRandomUnlock())
        {
            return;
        }
        // Money is spent only after both checks pass, so a tap that fails either one costs
        // nothing. The button is stopped only once the unlock has started.
        MoneyManager.Instance.SpendMoney(unlockRandomButton.CurrentPrice);
        skinList.StartRandomUnlock();
        unlockRandomButton.Stop();
    }

    public void OnTapMovie()
    {
        // The reward callback adds a fixed 100 coins and then updates the button's state. The
        // error callback does nothing, so a failed video grants nothing.
        AdManager.Instance.ShowRewardBasedVideoWithKey(DralavelAdManager.Instance.GetAddCoinKey, _reward =>
        {
            coinEffect.PlayEffect();
            MoneyManager.Instance.Earn(100);
            unlockRandomButton.UpdateState();
        },
        _error =>
        {

        });
    }

    public int GetTotalUnlockedAmount()
    {
        return skinList.GetTotalUnlockedAmount();
    }

    public int GetTotalItemAmount()
    {
        return skinList.GetTotalItemAmount();
    }
}

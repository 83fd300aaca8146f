/*
 * Displays the player's coin count. It writes the current amount on each activation and rewrites
 * it whenever the money manager invokes its update callback.
 */
using Dralavel;
using UnityEngine;

public class CurrentCoinText : TextParts
{
    protected override void Awake()
    {
        base.Awake();

        //文字の更新時についでに所有コインの値も更新
        SingletonMonoBehaviour<MoneyManager>.Instance.onUpdateAmountAction += (amount) => UpdateAmount(amount);
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        //1回目ステージの開始時
        long current = SingletonMonoBehaviour<MoneyManager>.Instance.CurrentAmount;
        UpdateText(current.ToString());
    }

    //変更時に呼ばれるコールバック用
    private void UpdateAmount(long current)
    {
        UpdateText(current.ToString());
    }
}

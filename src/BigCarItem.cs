/*
 * Shows the skin model for a larger selection item. ShowSkin matches the base version except that
 * every group uses one scale of 90, instead of 80, or 83 for Skin4.
 */
using UnityEngine;

/// <summary>
/// キャラクター選択画面で使われるアイテムのうちの大きいバージョン
/// </summary>
public class BigCarItem : CarItem
{
    protected override void ShowSkin()
    {
        //すでに出現している存在は消しておく
        if (targetSkinTrans != null)
        {
            Destroy(targetSkinTrans.gameObject);
        }

        //モデルの角度
        var rot = new Vector3(16, 140, -16);

        //自分の色のモデル装備を出しておく
        targetSkinTrans = Instantiate(MySkinInfo.skins[0])
            .transform;
        targetSkinTrans.SetParent(modelTrans);
        targetSkinTrans.localPosition = Vector3.zero;
        targetSkinTrans.localScale = Vector3.one * 90.0f;
        targetSkinTrans.localRotation = Quaternion.Euler(rot);
        targetSkinTrans.GetComponent<CarSkin>()
            .BecomeReplica();
    }
}

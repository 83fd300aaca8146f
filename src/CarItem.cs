/*
 * Drives one skin entry in a selection list, and Prepare must run before anything else. Prepare
 * stores the skin and group, builds a save key from the group's int value and the skin name (such
 * as "3_Blue"), reads the unlock state, resets the layout, rebuilds the model and sets the icon. A
 * tap plays a short press animation and then, for unlocked entries only, hands the item to the
 * selection callback. OnSelect and OnCancel switch the icon, while Unlock and UnlockNewColor
 * change state through SkinDataManager and keep the local flag and save data in step with it.
 */
using UnityEngine;
using System;
using Dralavel;

public class CarItem : ButtonParts
{
    //アイコン用画像
    [SerializeField]
    private Sprite selectedSign;
    [SerializeField]
    private Sprite unlockedSign;
    [SerializeField]
    private Sprite lockedSign;

    //モデルの位置
    [SerializeField]
    protected Transform modelTrans;
    protected Transform targetSkinTrans;

    //キーの作成
    private string myKey;

    //所属タイプを示す
    public GroupType MyGroupType
    {
        get;
        private set;
    }

    //自分の情報
    public SkinInfo MySkinInfo
    {
        get;
        private set;
    }

    //保存情報
    public SkinDataManager.SkinSaveData MySkinSaveData
    {
        get;
        private set;
    }

    //ロックされているか
    public bool IsUnlocked
    {
        get;
        private set;
    }

    //外部で実行する処理
    private Action<CarItem> onSelectAction;

    /// <summary>
    /// 情報の展開
    /// </summary>
    public void Prepare(SkinInfo skinInfo, GroupType type, Action<CarItem> onSelect)
    {
        //自分の情報を保持
        MySkinInfo = skinInfo;

        //グループ種類も保持
        MyGroupType = type;

        //保存用のキーを作る
        myKey = (int)type + "_" + MySkinInfo.name;

        //前のスキンの保存情報は次の選択で読み直す
        MySkinSaveData = null;

        //解禁状態かチェック
        IsUnlocked = SingletonMonoBehaviour<SkinDataManager>.Instance
            .IsUnlocked(myKey, MySkinInfo.name);

        //大きさを戻す
        ChangeScale(Vector3.one);

        //回転を戻す
        Rotate(Vector3.zero);

        //位置も治しておく
        var pos = GetComponent<RectTransform>()
            .anchoredPosition3D;
        // Only z is zeroed; the x and y placement is kept.
        pos.z = 0.0f;    //z軸を戻しておく
        GetComponent<RectTransform>()
            .anchoredPosition3D = pos;

        //モデルを表示する
        ShowSkin();

        //画像の表示
        UpdateState();

        //外部から処理を設定できるように
        if (onSelectAction.IsNullOrEmpty())
        {
            // The callback is stored only while none is held, so preparing the item again for
            // another skin keeps the first callback.
            onSelectAction = onSelect;
        }
    }

    //スキンを見せます
    protected virtual void ShowSkin()
    {
        //すでに出現している存在は消しておく
        if (targetSkinTrans != null)
        {
            // Prepare rebuilds the model for each skin, so the old one is destroyed; this also
            // drops the shadow look left by an earlier locked skin.
            Destroy(targetSkinTrans.gameObject);
        }

        //モデルの角度
        var rot = new Vector3(16, 140, -16);

        //自分の色のモデル装備を出しておく
        targetSkinTrans = Instantiate(MySkinInfo.skins[0])
            .transform;
        // The model is the first prefab in the skin's list, parented to modelTrans at its origin.
        targetSkinTrans.SetParent(modelTrans);
        targetSkinTrans.localPosition = Vector3.zero;

        if (MyGroupType == GroupType.Skin4)
        {
            targetSkinTrans.localScale = Vector3.one * 83.0f;
        }
        else
        {
            targetSkinTrans.localScale = Vector3.one * 80.0f;
        }

        targetSkinTrans.localRotation = Quaternion.Euler(rot);
        // Every rebuilt model starts as a replica; UpdateState, which needs this model, darkens it
        // afterwards if the skin is locked.
        targetSkinTrans.GetComponent<CarSkin>().BecomeReplica();
    }

    //表示の更新
    protected virtual void UpdateState()
    {
        //解禁しているかで表示を変える
        if (IsUnlocked == false)
        {
            //解禁していないので、デフォルトスキンをシルエットにしておく
            targetSkinTrans.GetComponent<CarSkin>()
                .BecomeShadow();

            //車のアイコンをロックの印にする
            ChangeImage(lockedSign);
        }
        else
        {
            //選ばれていないの印にする
            ChangeImage(unlockedSign);
        }
    }

    //アニメーションの再生
    protected override void PlayAnimation()
    {
        //見栄えのいい少しだけボタンが下に行く再生
        buttonImage.ChangeScale(Vector3.one, Vector3.one * 0.95f, 0.125f, () =>
        {
            // OnClick runs only when the 0.95 press scale finishes, 0.125 seconds after the tap.
            OnClick();
        });
    }

    //クリック時の処理
    protected override void OnClick()
    {
        //所持していないならクリックできない状態に
        if (IsUnlocked == false)
        {
            // Locked entries swallow the tap, so the selection callback never sees them.
            return;
        }

        onSelectAction(this);
    }

    //選択を解除する
    public void OnCancel()
    {
        if (IsUnlocked)
        {
            //選ばれていないの印にする
            ChangeImage(unlockedSign);
        }
        else
        {
            //ロックの印にする
            ChangeImage(lockedSign);
        }
    }

    //選択した際に動く処理
    public void OnSelect()
    {
        ChangeImage(selectedSign);
        SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();

        // Save data loads on the first selection after Prepare and is cached afterwards;
        // UnlockNewColor relies on this having run.
        if(MySkinSaveData == null)
        {
            MySkinSaveData = SingletonMonoBehaviour<SkinDataManager>.Instance
                .LoadSkinSaveData(MyGroupType,
                MySkinInfo.id,
                myKey,
                MySkinInfo.name);
        }
    }

    //スキンのロック状態を解除する
    public virtual bool Unlock()
    {
        //既に解除されていたら解除失敗になる
        if (IsUnlocked)
        {
            // Returning false for an already unlocked skin keeps a second call from repeating the
            // effects below.
            return false;
        }

        //外部データベースのスキンも解除状態にできたから解除する
        var completed = SingletonMonoBehaviour<SkinDataManager>.Instance.Unlock(myKey, MySkinInfo.name);

        //外部データベースで実行できていなかったら失敗扱い
        if (completed == false)
        {
            return false;
        }

        //あとはボタンの機能をもたせ、解禁演出を出してあげる
        IsUnlocked = true;
        // OnSelect is called directly, so the item looks selected and has its save data, but
        // onSelectAction is not invoked.
        OnSelect();

        //更新演出
        buttonImage.ChangeScale(Vector3.one, Vector3.one * 1.3f, 0.6f);

        //スキンを出しておく
        targetSkinTrans.GetComponent<CarSkin>()
            .BecomeNormal();

        return true;
    }

    //新しい色を解禁する
    public int UnlockNewColor()
    {
        //解禁してない色を捜査
        int unlockedId = 0;
        bool findColor = false;
        // Finds the first locked color: an unlockList of true, true, false, false gives 2. An
        // empty list counts as all unlocked.
        for (int i = 0; i < MySkinSaveData.unlockList.Count; i++)
        {
            if (MySkinSaveData.unlockList[i] == false)
            {
                findColor = true;
                unlockedId = i;
                break;
            }
        }

        //全て解除されている
        if (!findColor)
        {
            // -1 means every color is already unlocked.
            return -1;
        }

        //見つけた要素を解除してあげる
        var newSaveData = SingletonMonoBehaviour<SkinDataManager>.Instance
                .UnlockNewColor(
                MyGroupType,
                MySkinInfo.id,
                MySkinInfo.name,
                unlockedId);

        if(newSaveData == null)
        {
            // -2 means the manager returned no new save data; the cached data is left as it was.
            return -2;
        }

        // Later calls search the data the manager returned, not the older cached copy.
        MySkinSaveData = newSaveData;

        //完了した色を教える
        return unlockedId;
    }
}

/*
 * Links the skin pages, the show room preview, the colour buttons and the new-colour button.
 * Tapping an item only selects and previews it, while OnDecide saves the choice through
 * SkinDataManager and refreshes the player's model. currentSelectItem is the shared state that
 * deciding, colour unlocking and cancelling all act on.
 */
using UnityEngine;
using UI;
using Dralavel;
using HyperCasual.User;

public class SkinList : MonoBehaviour
{
    [SerializeField]
    SkinGroupList       skinGroupList = default;
    [SerializeField]
    ShowRoom            showRoom = default;
    [SerializeField]
    ColorButtonSpawner  colorButtonSpawner = default;
    [SerializeField]
    NewColorButton      newColorButton = default;

    CarItem             currentSelectItem = default;

    public void Prepare(SkinInfo info)
    {
        skinGroupList.Prepare(info);
        
        colorButtonSpawner.Prepare( showRoom.ChangeColor );
        newColorButton.Deactivate();
    }

    public void Show()
    {
        skinGroupList.Show();
    }

    /// <summary>
    /// The preview changes only when the selection really changed.
    /// </summary>
    public void OnSelect(CarItem item)
    {
        // スキン更新
        bool updated = UpdateCurrentSkin(item);

        // 終了。更新がない場合には何も変えない
        if (updated == false)
            return;

        // モデルを更新
        currentSelectItem = item;
        showRoom.UpdateModel( item.MySkinInfo );
    }

    // 内部用。選択中のスキンを更新する
    public bool UpdateCurrentSkin(CarItem item)
    {
        //同じアイテムが選択されたのであれば何もしない
        if ( currentSelectItem != null && currentSelectItem.MySkinInfo.id == item.MySkinInfo.id )
            return false;

        //前の選択を解除
        if (currentSelectItem != null)
            currentSelectItem.OnCancel();

        // 初期化
        currentSelectItem = item;
        // The old item is cancelled before the new one is selected, and the colour buttons are
        // refreshed afterwards from the new item's record.
        currentSelectItem.OnSelect();

        // カラーリングボタンの変更
        colorButtonSpawner.OnSelect( currentSelectItem.MySkinInfo, currentSelectItem.MySkinSaveData );

        // 新色追加の状況を更新
        newColorButton.UpdateState( currentSelectItem.MySkinSaveData ); 

        return true;
    }

    // 選択中のスキンを決定する
    public void OnDecide() 
    {
        if (currentSelectItem == null)
            return;
        
        // The colour comes from the colour buttons. An unchanged selection leaves the player model
        // alone.
        bool updated = SkinDataManager.Instance.UpdateCurrentSkin( 
            new SkinData( currentSelectItem.MyGroupType, currentSelectItem.MySkinInfo.id, colorButtonSpawner.CurrentColorId )
        );

        // 終了。更新がない場合には何も変えない
        if (updated == false) 
            return;
        
        // GameManager.Instance must be a ThisGameManager, or the cast throws.
        var player = ((ThisGameManager)GameManager.Instance).Player;
        player.GetComponent<PlayerModel>().ChangeModel(); // プレイヤーの見た目を変更する。
    }

    public void ShowNewSkin(SkinInfo targetSkinInfo)
    {
        // ショールームで新しいスキンを表示する
        showRoom.ShowNewSkin( targetSkinInfo );
    }

    public void StartRandomUnlock()
    {
        skinGroupList.StartRandomUnlock();
    }

    public bool CanRandomUnlock()
    {
        return skinGroupList.CanRandomUnlock();
    }

    //アンロック済みのアイテム数
    public int GetTotalUnlockedAmount() {
        return skinGroupList.GetTotalUnlockedAmount();
    }

    //アイテム数
    public int GetTotalItemAmount() {
        return skinGroupList.GetTotalItemAmount();
    }

    // 新色をアンロック & 設定する
    public void ShowNewColor()
    {
        // currentSelectItem must be set. A result of -1 or less means no colour was unlocked, so
        // no animation plays.
        int newColor = currentSelectItem.UnlockNewColor();
        if (newColor <= -1)
            return;
        
        showRoom.ChangeNewColor(  newColor, OnUnlockNewColor );
    }


    /// <summary>広告を見て使用中の車の新色を解禁する。</summary>
    public void UnlockNewColorByAds()
    {
        // 使用中のスキンに該当するアイテムを選択する
        skinGroupList.UnlockNewColorByAds();

        // 現使用中のスキンを増色する。
        ShowNewColor();

        newColorButton.Deactivate();
    }

    // 新色アンロック演出終了時に実行される
    private void OnUnlockNewColor(int colorId)
    {
        // 現状のスキンはこの色の増色状態にしときます
        colorButtonSpawner.OnUnlockNewColor(
            currentSelectItem.MySkinInfo,
            currentSelectItem.MySkinSaveData,
            colorId
        );

        newColorButton.UpdateState( currentSelectItem.MySkinSaveData ); 
    }

    public void CancelCurrentItem()
    {
        // Only clears the highlight. currentSelectItem is kept, so tapping the same item again is
        // treated as no change.
        if ( currentSelectItem != null )
            currentSelectItem.OnCancel();
    }
}

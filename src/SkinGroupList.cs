/*
 * Builds the swipeable skin pages, one SkinGroup per table in SkinDataManager, and keeps the
 * current page's group type in step with the scroll snap, the tab dots and the random-unlock
 * price. Pages are addressed by index through Index2GroupType and GroupType2Index, so groupList,
 * which follows the table order, has to match that mapping. The Special table reuses a pre-placed
 * group and the other tables get spawned ones. Item taps go to SkinList, and random unlocks run on
 * the current page behind a tap guard.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using Dralavel;

public class SkinGroupList : MonoBehaviour
{
    /// <summary>
    /// Indices 3 and 4 map to Skin4 and Special, and any other index is cast straight. Example:
    /// index 4 gives Special, and GroupType2Index(Special) gives 4 back.
    /// </summary>
    public static GroupType Index2GroupType(int index){
        switch(index){
            case 3: return GroupType.Skin4;
            case 4: return GroupType.Special;
        }
        return (GroupType)index;
    }

    public static int GroupType2Index(GroupType type){
        switch(type){
            case GroupType.Skin4: return 3;
            case GroupType.Special: return 4;
        }
        return (int)type;
    }

    [SerializeField]    // 台座はspecial、抽選枠は4とします。
    SkinList             skinList = default;
    [SerializeField]
    Spawner             spawner = default;
    [SerializeField]
    ScrollSnap          scrollSnap = default; 
    [SerializeField]
    TabDot              tabDot = default;
    [SerializeField]
    ImageParts          tapGuardWindow = default;
    [SerializeField]
    UnlockRandomButton  unlockRandomButton = default;
    [SerializeField]
    SkinGroup           specialSkinGroup = default;

    List<SkinGroup>     groupList = default;

    [SerializeField, ReadOnly]
    GroupType           currentGroupType = GroupType.Skin;

    /// <summary>
    /// Lets Show act only on its first call, so later calls keep the page the user left.
    /// </summary>
    bool                isShowFirst = true; // タイトルを抜けて最初のタブスライド状態初期化に使う

    public void Prepare(SkinInfo info)
    {
        groupList = new List<SkinGroup>();

        List<SkinTable> tableList = SkinDataManager.Instance.MySkinTableList;

        // パネルを生成し、配置
        int groupNum = tableList.Count;
        for (int i=0; i<groupNum; i++){

            // The pre-placed special group is moved under this object, so it takes its place among
            // the pages.
            if (tableList[i].groupType == GroupType.Special){
                // 特別台座は生成済みのものを使用する
                specialSkinGroup.gameObject.SetActive(true);
                specialSkinGroup.Prepare(tableList[i], OnSelect);
                specialSkinGroup.transform.SetParent(transform);
                groupList.Add(specialSkinGroup);
            }else{
                SkinGroup group = spawner.Spawn().GetComponent<SkinGroup>();
                group.Prepare(tableList[i], OnSelect);
                groupList.Add(group);
            }
        }

        // スナップ待機
        scrollSnap.InitPages(groupNum, 1);
        // Handlers are added on each call, so Prepare is meant to run once per instance.
        scrollSnap.OnFinishSnap += OnFinishSnap;
        scrollSnap.OnStartDrag += OnStartDrag;

        // 初期タブはCarにしとく
        currentGroupType = GroupType.Skin;

        //下にあるタブ
        tabDot.Prepare(groupNum);
        tabDot.UpdateState(0);
    }

    private void OnSelect(CarItem item)
    {
        skinList.OnSelect(item);
    }

    public void Show(){

        if (!isShowFirst)
            return;
        isShowFirst = false;

        var skinData = SkinDataManager.Instance.CurrentSkinData;

        // Opens on the page holding the saved selection.
        scrollSnap.SetPagePosition( GroupType2Index(skinData.groupType), 0 );

        //下にあるタブ
        tabDot.UpdateState( GroupType2Index( skinData.groupType) ); 

        // 初回の選択状況(changedから変更されず飛ぶため、タブ表示だけあわせている)
        currentGroupType = skinData.groupType;

        //ランダム解放ボタンの発光も起動しなおしておく
        if (!unlockRandomButton.IsActive)
            unlockRandomButton.Activate();
        unlockRandomButton.UpdatePrice( currentGroupType );
    }

    private void OnStartDrag()
    {
    }

    private void OnFinishSnap(int idx)
    {
        // Turns the snapped page index into its group type, then refreshes the dot and the price
        // to match.
        currentGroupType = Index2GroupType(idx);
        tabDot.UpdateState(idx);

        // ランダム解放ボタンの値段を更新する
        unlockRandomButton.UpdatePrice(currentGroupType);
    }

    public void StartRandomUnlock()
    {
        StartCoroutine( RandomUnlock());
    }

    public bool CanRandomUnlock(){
        // Uses the current page's index, so groupList has to be in GroupType2Index order.
        return groupList[ GroupType2Index(currentGroupType) ].CanRandomUnlock();
    }

    IEnumerator RandomUnlock()
    {
        // 操作不能に
        tapGuardWindow.Activate();

        // 選択中のアイテムを解除
        skinList.CancelCurrentItem();

        //パネルが光る演出が終わるまで
        yield return groupList[ GroupType2Index(currentGroupType) ].RandomUnlock((item)=>{
            // 解放できた。
            skinList.UpdateCurrentSkin(item);
            skinList.ShowNewSkin(item.MySkinInfo);
        });

        // 操作可能に
        tapGuardWindow.Deactivate();
        
        // ランダム解放ボタンの支払い演出
        unlockRandomButton.OnPaid(); // 状況に関わらず払います(売り切れた場合は演出も出ない)
        
        // 払ったので値段を再設定する
        unlockRandomButton.UpdatePrice(currentGroupType);
    }

    //アンロック済みのアイテム数
    public int GetTotalUnlockedAmount() {
        int amount = 0;
        // Sums the counts over every page.
        foreach(SkinGroup group in groupList){
            amount += group.GetTotalUnlockedAmount();
        }
        return amount;
    }

    //アイテム数
    public int GetTotalItemAmount() {
        int amount = 0;
        foreach(SkinGroup group in groupList){
            amount += group.GetTotalItemAmount();
        }
        return amount;
    }

    public void UnlockNewColorByAds()
    {
        // Selects each item whose id matches the cached colour record's skin id. If several pages
        // hold that id, each is selected in turn and the last one stays selected.
        SkinDataManager.SkinSaveData skinData = SkinDataManager.Instance.CurrentSkinSaveData;
        for(int i=0; i<groupList.Count;i++){
            CarItem item = groupList[i].GetCarItem( skinData.skinId );
            if (item == null)
                continue;

            OnSelect(item);
        }
    }
}

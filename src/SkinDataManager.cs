/*
 * Keeps the player's chosen skin and the per-skin colour unlock state in encrypted player prefs,
 * and looks up skin assets in the serialized skin tables. Awake calls Load, which reads or creates
 * the selection record under the "Skin" key and the selected skin's colour record under "Skin_"
 * plus its skin id, caching them in CurrentSkinData and CurrentSkinSaveData. GetInfo,
 * GetCurrentSkinInfo and GetCurrentSkin use the first table whose group type matches.
 * LoadSkinSaveData and UnlockNewColor re-read a colour record by skin id, pad it to the table's
 * colour count and make it the new CurrentSkinSaveData. Whole-skin unlocks are stored apart from
 * these records, as one bool per caller-supplied key.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using HyperCasual;
using HyperCasual.IOUtility;
using PlayerPrefs = HyperCasual.IOUtility.PlayerPrefs;
using HyperCasual.User;

public class SkinDataManager : SingletonMonoBehaviour<SkinDataManager>
{
    /// <summary>
    /// Colour unlock record for one skin: entry i of unlockList belongs to colour i of that skin's
    /// SkinInfo.skins list.
    /// </summary>
    [System.Serializable]
    public class SkinSaveData
    {
        public int skinId; //種類
        public List<bool> unlockList; //色ごとのアンロック状況。false:ロック, true:アンロック

        public SkinSaveData(){
            skinId = 0;
            unlockList = new List<bool>();
        }

        /// <summary>
        /// Example: colorCount 3 gives [true, false, false], and with isUnlockAll [true, true,
        /// true]. colorCount must be at least 1, because entry 0 is written without a check.
        /// </summary>
        public SkinSaveData(int id, int colorCount, bool isUnlockAll = false){
            skinId = id;
            unlockList = new List<bool>();
            for (int i=0;i<colorCount;i++){
                unlockList.Add(false);
            }
            //0番はデフォルトでアンロック
            unlockList[0] = true;

            //全アンロックしておく色
            if(isUnlockAll){
                for(int i = 0;i< colorCount; i++){
                    unlockList[i] = true;
                }
            }
        }
    }

    // スキンのデフォルトアンロックキー(SkinInfoのnameと合致させる)
    private readonly string[] DefaultUnlockSkinKeys = new string[] {
        "DefaultCar"
    };

    // ===========================================================
    // Serialize Field

    [SerializeField]
    List<SkinTable> skinTableList;

    // ===========================================================

    // セーブキー
    private const string PlayerSkinKey = "PlayerSkin";
    /// <summary>
    /// Colour records are keyed by skin id alone, so skin 2 is stored under Skin_2 whatever its
    /// group type.
    /// </summary>
    private const string SkinKey = "Skin";   // スキン選択状況保存　SkinData
    // 末尾にスキンIDがつく
    // スキンのアンロック状況保存

    public List<SkinTable> MySkinTableList {
        get {
            return skinTableList;
        }
    }

    /// <summary>
    /// The selection record. Load fills it, and UpdateCurrentSkin changes its fields in place and
    /// saves it.
    /// </summary>
    public SkinData CurrentSkinData {
        get;
        private set;
    }

    /// <summary>
    /// Load sets this for the selected skin, but LoadSkinSaveData and UnlockNewColor replace it
    /// with whichever skin they handled, so it can differ from CurrentSkinData.
    /// </summary>
    public SkinSaveData CurrentSkinSaveData {
        get;
        private set;
    }

    protected override void Awake() 
    {
        base.Awake();

        SetParent(
            GameStructure.Type.Manager
        );

        Load();
    }

    private void Load()
    {
        // Makes Load run only once, so the lazy calls in GetCurrentSkinInfo and GetCurrentSkin are
        // harmless after Awake.
        if (CurrentSkinData != null)
            return;
        
        // スキン選択
        CurrentSkinData = PlayerPrefs.LoadEncryptedObject<SkinData>(SkinKey);
        // With no stored record, the defaults (Skin group, skin 0, colour 0) are saved at once.
        if (CurrentSkinData == null){
            CurrentSkinData = new SkinData();
            PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
        }

        // スキンロック状況
        CurrentSkinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>( $"{SkinKey}_{CurrentSkinData.skinId}" );
        if (CurrentSkinSaveData == null){

            // The tables must contain the selected group and skin at this point, because
            // targetSkinInfo is used without a null check.
            SkinInfo targetSkinInfo = GetCurrentSkinInfo();
            CurrentSkinSaveData = new SkinSaveData( CurrentSkinData.skinId, targetSkinInfo.skins.Count, IsDefaultUnlock(targetSkinInfo.name));
            PlayerPrefs.SaveEncryptedObject( $"{SkinKey}_{CurrentSkinData.skinId}" , CurrentSkinSaveData);
        }
    }

    /// <summary>指定された種類、色のスキン情報を取得する</summary>
    public SkinInfo GetInfo(GroupType type, int skinId)
    {   
        // Only the first table of the given group is searched. Null comes back when no table has
        // that group or the id is not in it.
        int maxIndex = skinTableList.Count;
        for( int i=0; i<maxIndex; i++) {
            if(skinTableList[i].groupType != type)
                continue;
            return skinTableList[i].GetInfo(skinId);
        }
        return null;
    }

    /// <summary>現在使用中のスキン情報を取得する</summary>
    public SkinInfo GetCurrentSkinInfo()
    {
        // Loads the selection lazily when this is called before Awake.
        if (CurrentSkinData == null)
            Load();

        int maxIndex = skinTableList.Count;
        for( int i=0; i<maxIndex; i++) {
            if (skinTableList[i].groupType != CurrentSkinData.groupType)
                continue;
            return skinTableList[i].GetInfo(CurrentSkinData.skinId);
        }
        return null;
    }

    /// <summary>現在使用中のスキンオブジェクトを取得する</summary>
    public GameObject GetCurrentSkin()
    {
        if (CurrentSkinData == null)
            Load();

        int maxIndex = skinTableList.Count;
        for( int i=0; i<maxIndex; i++) {
            if(skinTableList[i].groupType != CurrentSkinData.groupType)
                continue;
            // GetSkin clamps the colour, so a stored colorId past the end shows the skin's last
            // colour.
            return skinTableList[i].GetSkin(CurrentSkinData.skinId, CurrentSkinData.colorId);
        }

        return null;
    }

    /// <summary>現スキン情報を更新する。値が同じ場合にはfalseを返す。</summary>
    public bool UpdateCurrentSkin(SkinData data)
    {
        // 更新がなければ何もしない
        if( ( CurrentSkinData.groupType == data.groupType ) &&
            ( CurrentSkinData.skinId    == data.skinId    ) &&
            ( CurrentSkinData.colorId   == data.colorId   )   )
            return false;
            
        // Copies the fields into the existing instance instead of replacing it, so any reference
        // to CurrentSkinData sees the new values. The colour record is not touched.
        CurrentSkinData.groupType   = data.groupType;
        CurrentSkinData.skinId      = data.skinId;
        CurrentSkinData.colorId     = data.colorId;
        PlayerPrefs.SaveEncryptedObject(SkinKey, CurrentSkinData);
        return true;
    }

    /// <summary>スキンをアンロックし、正常にセーブできた場合にはtrueを返す。既にアンロックされていた場合にはfalseを返す</summary>
    public bool Unlock(string key, string skinName)
    {
        // Skins named in DefaultUnlockSkinKeys already count as unlocked with nothing saved, so
        // for them this returns false without saving or logging.
        bool isUnlocked = IsUnlocked(key, skinName);
        if (isUnlocked)
            return false; //既にアンロック済み

        // The save comes before the log, so the acquisition is recorded only for a real change.
        PlayerPrefs.SaveEncryptedBool(key, true);

        // 新規獲得スキンの記録
        InGameItemLogger.Instance.GetSkin(key);

        return true;
    }

    /// <summary>スキン情報（セーブデータ）を返す。データがない場合には新しいデータを返す</summary>
    public SkinSaveData LoadSkinSaveData(GroupType type, int skinId, string key, string skinName)
    {
        // With no record stored, the table is taken by GroupType2Index position, not by group
        // search. For example, Special reads skinTableList[4], so the table order must follow that
        // mapping. The new record is not saved here.
        SkinSaveData skinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>( $"{SkinKey}_{skinId}" );

        // データがない場合
        if (skinSaveData == null){
            SkinInfo skinInfo = skinTableList[ SkinGroupList.GroupType2Index(type) ].GetInfo(skinId);
            if (skinInfo == null)
                return null;
            var saveData = new SkinSaveData( skinId, skinInfo.skins.Count, IsDefaultUnlock(skinName));
            CurrentSkinSaveData = saveData;
            return saveData;
        }

        // An existing record is only ever grown. Example: 3 stored entries and 5 colours in the
        // table add two false entries and save. If the table shrank, the extra entries stay. info
        // must not be null here.
        var info = GetInfo(type, skinId);

        // 追加されたカラーがある場合、
        if (skinSaveData.unlockList.Count < info.skins.Count){
            // 追加分（アンロック不可）を足す
            int addCount = info.skins.Count - skinSaveData.unlockList.Count;
            for(int i=0;i<addCount;i++){
                skinSaveData.unlockList.Add(false);
            }

            //セーブしておく
            PlayerPrefs.SaveEncryptedObject( $"{SkinKey}_{skinId}", skinSaveData);
        }
        
        CurrentSkinSaveData = skinSaveData;
        return skinSaveData;
    }

    /// <summary>新しい色をアンロック。セーブできた場合はセーブデータ、既にアンロック済みの場合はnullを返す</summary>
    public SkinSaveData UnlockNewColor(GroupType type, int skinId, string skinName, int colorId=0)
    {
        // With no record stored, a default one is built. It is saved below only if the requested
        // colour gets unlocked.
        SkinSaveData skinSaveData = PlayerPrefs.LoadEncryptedObject<SkinSaveData>( $"{SkinKey}_{skinId}" );

        // データがない場合
        if (skinSaveData == null){
            SkinInfo info = GetInfo(type, skinId);
            if (info == null)
                return null;
            skinSaveData = new SkinSaveData( skinId, info.skins.Count, IsDefaultUnlock(skinName));
        }

        // Pads the list so colorId becomes a valid index. Example: 3 entries and colorId 4 give
        // addCount 2 and 5 entries. colorId must not be negative.
        if(skinSaveData.unlockList.Count <= colorId){
            // 数が足りない場合、新たに追加しておく
            int addCount = colorId - skinSaveData.unlockList.Count + 1;
            for(int i=0;i<addCount;i++){
                skinSaveData.unlockList.Add(false);
            }
        }

        // 既にアンロック済みの場合にはnullを返す
        if (skinSaveData.unlockList[colorId]){
            // Nothing is saved and CurrentSkinSaveData is left as it was, so a freshly built
            // default record is thrown away.
            return null;
        }
        
        skinSaveData.unlockList[colorId] = true;

        //セーブしておく
        PlayerPrefs.SaveEncryptedObject( $"{SkinKey}_{skinId}", skinSaveData);

        // 新規獲得カラーの記録
        InGameItemLogger.Instance.GetSkin( $"NewColor_{skinId}_{colorId}" );

        // Only a successful unlock switches the cached record to this skin.
        CurrentSkinSaveData = skinSaveData;
        return skinSaveData;
    }

    /// <summary>まだ手に入れていない色があるかどうかを返す。</summary>
    public bool HasLookingColor(){
        // Reads the last record loaded or unlocked, which need not be the selected skin's. An
        // empty list gives false.
        var unlockList = CurrentSkinSaveData.unlockList;
        for(int i=0;i< unlockList.Count;i++){
            if (!unlockList[i])
                return true;
        }
        
        return false; // 全アンロック済み
    }

    /// <summary>スキンがアンロック済みかどうかを返す</summary>
    public bool IsUnlocked(string key, string skinName)
    {
        // The default value matters only when nothing is stored under the key. A stored value
        // wins, even for default skins.
        bool defauleUnlock = false; //デフォルトアンロック状態
        if (IsDefaultUnlock(skinName))
            defauleUnlock = true; 
        return PlayerPrefs.LoadEncryptedBool(key, defauleUnlock);
    }

    // 有効なデフォルトアンロックスキンかどうか
    private bool IsDefaultUnlock(string uniqueKey){
        // Exact, case-sensitive match against the SkinInfo name.
        for(int i=0;i< DefaultUnlockSkinKeys.Length;i++){
            if (DefaultUnlockSkinKeys[i] == uniqueKey)
                return true;
        }
        return false;
    }
}

[System.Serializable]
//セーブデータ用にクラスを分離
public class SkinData
{
    /// <summary>
    /// Selection record saved whole under the SkinKey key.
    /// </summary>
    public GroupType groupType;
    public int skinId;
    public int colorId; // 色は数値で管理

    public SkinData(){
        groupType = GroupType.Skin;
        skinId = 0;
        colorId = 0;
    }

    public SkinData(GroupType type, int id, int cId = 0){ 
        groupType = type;
        skinId = id;
        colorId = cId;
    }
}

/*
 * A ScriptableObject asset holding one group's skins. Each SkinInfo lists one prefab per colour,
 * and lookups go by SkinInfo.id rather than by list position.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using HyperCasual.Statistics;

[CreateAssetMenu(menuName = "traffic-run/Create SkinTable", fileName = "SkinTable")]
public class SkinTable : ScriptableObject
{
    [SerializeField]
    public GroupType groupType;

    [SerializeField, OneLine.OneLine]
    public List<SkinInfo> skinList;

    //
    // プロパティ
    //

    //持っているスキンの数
    public int SkinCount {
        get{
            return skinList.Count;
        }
    }

    //
    // パブリックメソッド
    //

    //目的のスキン情報を返す
    public SkinInfo GetInfo(int id)
    {
        // Returns the first entry with that id, or null. A later entry with a duplicate id is
        // never returned.
        return skinList.FirstOrDefault( n=> n.id == id );
    }

    //
    // スキンに対する操作
    //

    //IDに基づいたスキンを返す
    public GameObject GetSkin(int id, int colorId = 0)
    {

        SkinInfo skinInfo = GetInfo(id);
        if (skinInfo == null)
            return null;

        // Example: 3 colours and colorId 5 return index 2. A negative colorId is not clamped, and
        // an empty skins list gives index -1.
        return skinInfo.skins[ Mathf.Min(colorId, skinInfo.skins.Count-1)];
    }
}

[System.Serializable]
public class SkinInfo
{
    public int id;                       // アンロック状態を管理する為に使う
    public string name;                  // 名前
    public List<GameObject> skins;       // 色ごとのスキン
}

/*
 * A SkinGroup that prepares items already placed in prepareItemList instead of spawning them,
 * giving item i the table entry i.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class SpecialSkinGroup : SkinGroup
{
    [SerializeField]
    List<CarItem> prepareItemList = default;

    public override void Prepare(SkinTable table, System.Action<CarItem> onSelect)
    {
        carItemList = new List<CarItem>();

        // 整える
        Vector3 position = GetComponent<RectTransform>().anchoredPosition3D;
        position.z = 0;
        GetComponent<RectTransform>().anchoredPosition3D = position;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;

        int maxIndex = table.SkinCount;
        // prepareItemList needs at least SkinCount entries. Extra entries stay unprepared and are
        // left out of carItemList.
        for ( int i=0; i<maxIndex; i++) {

            // 初期化
            SkinInfo info = table.skinList[i];
            prepareItemList[i].Prepare(info, table.groupType, onSelect);

            // リストにつっこむ
            carItemList.Add(prepareItemList[i]);
        }
    }
}

/*
 * A UI page showing one skin table as CarItem cells, plus a roulette coroutine that unlocks a
 * random locked item. Prepare must run first: it resets the page transform and spawns and prepares
 * one CarItem per SkinInfo, and the other methods read the carItemList it fills. RandomUnlock
 * steps a highlight through the shuffled locked items, waiting longer between steps as it goes,
 * then selects one, unlocks it and passes it to onSuccess.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using Dralavel;

public class SkinGroup : MonoBehaviour
{
    [SerializeField]
    Spawner spawner = default;

    /// <summary>
    /// Null until Prepare runs, after which it follows the order of table.skinList.
    /// </summary>
    protected List<CarItem> carItemList = default;

    public virtual void Prepare(SkinTable table, System.Action<CarItem> onSelect)
    {
        carItemList = new List<CarItem>();

        // 整える
        Vector3 position = GetComponent<RectTransform>().anchoredPosition3D;
        position.z = 0;
        GetComponent<RectTransform>().anchoredPosition3D = position;
        transform.localScale = Vector3.one;
        transform.localRotation = Quaternion.identity;

        int maxIndex = table.SkinCount;
        for ( int i=0; i<maxIndex; i++) {
            // 生成
            CarItem item = spawner.Spawn().GetComponent<CarItem>();

            // 初期化
            SkinInfo info = table.skinList[i];
            // Every item gets the same onSelect callback, so a tap on any cell reaches the list
            // owner.
            item.Prepare(info, table.groupType, onSelect);

            // リストにつっこむ
            carItemList.Add(item);
        }
    }

    // ランダムにスキンを解放する
    public IEnumerator RandomUnlock(System.Action<CarItem> onSuccess)
    {
        // 未開放のスキンを集める
        List<CarItem> availableList = carItemList.Where(n => n.IsUnlocked == false).ToList();
        int maxCount = availableList.Count;
        if (maxCount == 0)
            yield break; // 全てアンロック済み

        // The upper bound of Random.Range for ints is exclusive, so this gives 18, 19 or 20
        // highlight steps.
        int randomCount = Random.Range(18, 21);

        // Waits one frame before the roulette starts.
        yield return null;

        // 順番をランダム化
        availableList = availableList.OrderBy(a => System.Guid.NewGuid()).ToList();

        // 実行
        CarItem previousItem = null;
        int nextIndex = 0;
        int randomIndex = 0;
        for( ; randomIndex<randomCount; randomIndex++){

            // 左から順にルーレット
            {
                // 前の結果をクリアさせる
                if(previousItem != null)
                    previousItem.OnCancel();

                //数を超えたらリセット。
                nextIndex = randomIndex % maxCount;
                availableList[nextIndex].OnSelect();
                previousItem = availableList[nextIndex];

                // Reshuffles after each full lap. The item just highlighted came from the old
                // order, and previousItem still refers to it, so it is cancelled correctly on the
                // next step.
                if ( 0 < randomIndex && nextIndex == 0 ){
                    // 一周したら順番を再度ランダム化
                    availableList = availableList.OrderBy(a => System.Guid.NewGuid()).ToList();
                }
            }

            // 進むにつれて速度を遅くしていく
            float percent = (float)randomIndex / (float)randomCount;
            if ( percent < 0.4f){
                for(int i=0;i<4;i++){    
                    yield return null;
                }
            }else if( percent < 0.6f){
                for(int i=0;i<5;i++){    
                    yield return null;
                }
            }else if( percent < 0.8f){
                for(int i=0;i<6;i++){    
                    yield return null;
                }
            }else{
                for(int i=0;i<9;i++){    
                    yield return null;
                }
            }
        }

        // 最後の最後で結果をキャンセル
        previousItem.OnCancel();

        // 次の解放するスキンを確定させる
        nextIndex = randomCount % maxCount;
        availableList[nextIndex].OnSelect();
        previousItem = availableList[nextIndex];

        // 解放
        bool isSuccess = availableList[nextIndex].Unlock();
        if(isSuccess){
            onSuccess( availableList[nextIndex] );
        }
    }

    public bool CanRandomUnlock(){
        // True while at least one item on this page is still locked.
        CarItem item = carItemList.FirstOrDefault( n => n.IsUnlocked == false);
        return item != null;
    }

    //アンロック済みのアイテム数
    public int GetTotalUnlockedAmount() {
        int amount = 0;
        foreach(CarItem item in carItemList){
            if (item.IsUnlocked)
                amount ++;
        }
        return amount;
    }

    //アイテム数
    public int GetTotalItemAmount() {
        return carItemList.Count;
    }

    public CarItem GetCarItem(int skinId){
        // Finds the first item with that skin id, or null if there is none.
        return carItemList.FirstOrDefault( n=> n.MySkinInfo.id == skinId);
    }
}

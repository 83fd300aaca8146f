/*
 * Page indicator dots. Prepare spawns maxCount dots flattened to unit scale, and UpdateState turns
 * the current index white and every other dot grey.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class TabDot : uGUIParts
{
    [SerializeField]
    Spawner spawner = default;

    List<ImageParts>    dotList = default;

    public void Prepare( int maxCount )
    {
        dotList = new List<ImageParts>();

        // 整える
        for ( int i=0; i<maxCount; i++) {
            // 生成
            ImageParts image = spawner.Spawn().GetComponent<ImageParts>(); // Spawnerからスポーン
            
            // 整える
            Vector3 position = image.GetComponent<RectTransform>().anchoredPosition3D;
            position.z = 0;
            image.GetComponent<RectTransform>().anchoredPosition3D = position;
            image.transform.localScale = Vector3.one;
            image.transform.localRotation = Quaternion.identity;

            dotList.Add( image );
        }
    }

    /// <summary>
    /// An index outside the list, such as -1, greys every dot.
    /// </summary>
    public void UpdateState(int currentIdx){

        for ( int i=0; i<dotList.Count; i++) {
            
            if ( i == currentIdx ){
                dotList[i].ChangeColor( Color.white );
            }else{
                dotList[i].ChangeColor( Color.gray );
            }
        }
    }
}

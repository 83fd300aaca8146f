/*
 * A CarItem for the special pedestal that draws its model at 130 times scale and shows a back
 * light only while the item is unlocked.
 */
using UnityEngine;
using UI;
using Dralavel;

public class SpecialCarItem : CarItem
{
    [SerializeField]
    ImageParts  backLight = default;

    protected override void ShowSkin()
    {
        base.ShowSkin();
        targetSkinTrans.localScale = Vector3.one * 130; // 表示サイズを調整
    }

    protected override void UpdateState()
    {
        base.UpdateState();

        if (IsUnlocked == false){
            backLight.Hide();
        }else {
            backLight.Show();
        }
    }

    public override bool Unlock()
    {
        // The light turns on only after a successful base unlock.
        bool isUnlock = base.Unlock();
        
        if (isUnlock == false)
            return isUnlock;

        backLight.Show();
        return isUnlock;
    }
}

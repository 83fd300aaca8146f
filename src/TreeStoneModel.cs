/*
 * Before showing the model, puts the environment's tree material in slot 2 and the grass material
 * in slot 3 of the first renderer.
 */
using UnityEngine;
using Dralavel;

public class TreeStoneModel : MapModel
{
    public override void Show()
    {
        var mats = MyRendererList[0].sharedMaterials;
        mats[2] = EnvironmentManager.Instance.TreeMat;
        mats[3] = EnvironmentManager.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;
        base.Show();
    }
}

/*
 * Before showing the model, puts the environment's tree material in slot 1 and the grass material
 * in slot 2 of the first renderer.
 */
using UnityEngine;
using Dralavel;

public class TreeModel : MapModel
{
    public override void Show()
    {
        var mats = MyRendererList[0].sharedMaterials;
        mats[1] = EnvironmentManager.Instance.TreeMat;
        mats[2] = EnvironmentManager.Instance.GrassMat;
        MyRendererList[0].sharedMaterials = mats;
        base.Show();
    }
}

/*
 * Before showing the model, sets the first renderer's material to the environment's grass
 * material.
 */
using UnityEngine;
using Dralavel;

public class GrassModel : MapModel
{
    public override void Show()
    {
        MyRendererList[0].sharedMaterial =  EnvironmentManager.Instance.GrassMat;
        base.Show();
    }
}

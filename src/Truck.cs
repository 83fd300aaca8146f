/*
 * Sets the environment's truck model before BaseCar's Awake runs, so the base setup sees that
 * model.
 */
using UnityEngine;

public class Truck : BaseCar
{
    protected override void Awake()
    {
        var model = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.myEnvironment.TruckModel;
        UpdateModel(model);
        base.Awake();
    }
}

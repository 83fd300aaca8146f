/*
 * In Awake, builds its visible model from the current environment's traffic-signal prefab.
 */
using UnityEngine;
using Dralavel;

public class TrafficSignal : MapObject
{
    [SerializeField]
    private Vector3 initScale;

    protected override void Awake()
    {
        base.Awake();
        UpdateModel();
    }

    /// <summary>
    /// Places the copy under this object on the Obstacle layer at initScale. It then gives the copy
    /// a MapModel and a trigger BoxCollider, so contacts raise trigger events rather than physical
    /// collisions.
    /// </summary>
    void UpdateModel(){
        var model = EnvironmentManager.Instance.myEnvironment.TrafficSignalModel;
        var obj = Instantiate(model);
        obj.name = "Model";
        obj.layer = LayerMask.NameToLayer("Obstacle");
        obj.transform.SetParent(transform);
        obj.transform.localScale = initScale;
        obj.AddComponent<MapModel>();
        obj.AddComponent<BoxCollider>().isTrigger = true;
    }
}

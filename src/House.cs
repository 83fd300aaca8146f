/*
 * A scenery object with a randomly sized model. Awake shrinks initScale to a random uniform scale,
 * then builds the model as a child, turned -90 degrees, with a trigger box collider.
 */
using UnityEngine;
using Dralavel;

public class House : MapObject {
    [SerializeField] Vector3 initScale = default;
    [SerializeField] GameObject prefab = default;

    protected override void Awake() {
        base.Awake();

        // The three axes are averaged and then scaled by a random 0.7–1 factor; (2,3,4) averages
        // to 3 and ends between 2.1 and 3.
        float baseScale = (initScale.x + initScale.y + initScale.z) / 3f;
        this.initScale = Vector3.one * (baseScale * Mathf.Lerp(0.7f, 1f, Random.value));
        this.UpdateModel();
    }

    void UpdateModel() {
        var model = Instantiate(prefab);
        model.name = "Model";
        model.tag = "Obstacle";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;
        model.transform.rotation = Quaternion.Euler(0, -90, 0);
        BoxCollider boxCollider = model.AddComponent<BoxCollider>();
        boxCollider.size = new Vector3(boxCollider.size.x - 0.01f, boxCollider.size.y, boxCollider.size.z);
        // As a trigger, the collider reports overlaps without physically blocking anything.
        boxCollider.isTrigger = true;


        model.AddComponent<MapModel>();
    }
}

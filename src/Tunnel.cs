/*
 * Gives its renderer the environment's tree material on Awake, and deactivates the map object of
 * any Obstacle-tagged collider entering its trigger.
 */
using Dralavel;
using UnityEngine;

public class Tunnel : MonoBehaviour
{
    private void Awake()
    {
        UpdateState();
    }

    /// <summary>
    /// パラメータ更新
    /// </summary>
    private void UpdateState()
    {
        Material mat = GetComponent<Renderer>().sharedMaterial;
        mat = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
        GetComponent<Renderer>().sharedMaterial = mat;
    }

    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Obstacle")) return;
        // Expects the collider to carry a MapModel.
        coll.GetComponent<MapModel>().MapObj.Deactivate();
    }
}

/*
 * Forwards each Player-tagged trigger enter and stay to the owning map object's OnHittedEnter.
 */
using UnityEngine;
using Dralavel;
public class GoalModel : MapModel
{
    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;
        MapObj.OnHittedEnter(coll);
    }

    void OnTriggerStay(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;
        MapObj.OnHittedEnter(coll);
    }
}

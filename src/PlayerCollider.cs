/*
 * Enables and disables the collider on the player's model in response to PlayerProvider events,
 * and forwards collisions to the provider. Awake subscribes the handlers. Prepare must run before
 * Init or any event fires, since it looks up the collider through PlayerModel.
 */
using UnityEngine;

public class PlayerCollider : MonoBehaviour
{
    private PlayerProvider provider;
    private Collider myCollider;

    void Awake()
    {
        provider = GetComponent<PlayerProvider>();
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;
        provider.onReactivateAction += Reactivate;
    }

    public void Prepare()
    {
        myCollider = GetComponent<PlayerModel>().MyModelTrans.GetComponent<Collider>();
    }

    public void Init()
    {
        myCollider.enabled = true;
    }

    private void Deactivate(Obstacle opp, float speedRate)
    {
        myCollider.enabled = false;
    }

    private void Reactivate()
    {
        myCollider.enabled = true;
    }

    private void OnGoal()
    {
        // Off after the goal, and back on only through Reactivate or Init.
        myCollider.enabled = false;
    }

    private void OnCollisionEnter(Collision coll)
    {
        provider.OnCollideEnter(coll.transform);
    }
}

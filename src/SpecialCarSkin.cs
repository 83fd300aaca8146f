/*
 * Extends CarSkin with a boost particle effect. The effect plays on activate and reactivate and
 * stops on deactivate. Its idle loop also switches the effect's force on when the player's speed
 * rate is above 0.2. BecomeReplica also moves the effect's particle-system descendants to the "UI
 * Obj" layer.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class SpecialCarSkin : CarSkin
{
    [SerializeField]
    private BoostEffect boostEffect;
    private List<Transform> particleTransList;

    public override void Reactivate()
    {
        base.Reactivate();
        boostEffect.PlayEffect();
    }
    protected override void OnActivate(){
        base.OnActivate();
        boostEffect.PlayEffect();
    }
    protected override void OnDeactivate(){
        base.OnDeactivate();
        boostEffect.StopEffect();
    }
    /// <summary>
    /// Looks up the player's PlayerMover once when the loop starts, then checks its
    /// CurrentSpeedRate every 0.25 s. A rate of 0.3 turns the force on, while 0.2 or lower turns it
    /// off.
    /// </summary>
    protected override IEnumerator Idling(){
        PlayerMover playerMover = ((ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance).Player.GetComponent<PlayerMover>();
        Vector3 initScale = Vector3.one;

        var idlingAmount_wait = new WaitForSeconds(0.25f);

        while(true){
            ChangeScale(initScale, initScale + Vector3.up * 0.04f, 0.3f);            
            float currentSpeedRate = playerMover.CurrentSpeedRate;
            boostEffect.ChangeForce(0.2f < currentSpeedRate);
            yield return idlingAmount_wait;
        }
    }

    /// <summary>
    /// The base call relayers mesh renderers, and this method adds the particle systems under
    /// boostEffect.
    /// </summary>
    public override void BecomeReplica(){
        base.BecomeReplica();
        particleTransList = new List<Transform>();
        GetParticleChildren(boostEffect.gameObject, ref particleTransList);
        for(int count = particleTransList.Count, i = 0; i < count; i++){
            particleTransList[i].gameObject.layer = LayerMask.NameToLayer("UI Obj");
        }
        boostEffect.ShowReplica();
    }
    /// <summary>
    /// The same depth-first walk as CarSkin.GetChildren, but it keeps the transforms that have a
    /// ParticleSystem. The starting object itself is never included.
    /// </summary>
    private void GetParticleChildren(GameObject obj, ref List<Transform> allChildren){
        Transform parent = obj.GetComponentInChildren<Transform>();
        if(parent.childCount == 0)return;
        foreach(Transform t in parent){
            if(t.GetComponent<ParticleSystem>() != null){
                allChildren.Add(t);
            }
            GetParticleChildren(t.gameObject, ref allChildren);
        }
    }
}

/*
 * Handles water that the player falls into. The first hit after activation submerges the player,
 * disables the water collision, stops camera tracking, and plays a splash effect and sound. The
 * water collision is re-enabled on each activation.
 */
using Dralavel;
using UnityEngine;

public class Waterway : BaseSide
{
    [SerializeField] private MapModel waterModel;
    [SerializeField] private BaseEffect splashEffect;
    [SerializeField] private AudioClip splashSound;
    private bool isSubmerged = false;
    
    protected override void OnActivate()
    {
        base.OnActivate();
        
        waterModel.UpdateCollisionEnable(true);

        isSubmerged = false;
    }

    protected override void OnHittedEnter(Transform coll)
    {
        // Only the first hit per activation is handled. The flag is set before the player state
        // check, so a hit from an Invalid player still uses it up.
        if (isSubmerged)
        {
            return;
        }

        isSubmerged = true;
        
        if (coll.transform.parent.GetComponent<PlayerProvider>().MyState == ActorState.State.Invalid)
        {
            return;
        }
        
        coll.transform.parent.GetComponent<PlayerProvider>().OnSubmerged();
        waterModel.UpdateCollisionEnable(false);
        SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking(false);

        Vector3 pos = coll.position;
        // The splash is placed 2.6 above the water model's y, at the hit's x and z.
        pos.y = waterModel.transform.position.y + 2.5f + 0.1f;
        
        splashEffect.PlayEffect(pos, 0);
        
        SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, splashSound, SoundManager.Space.TwoD, 0, 0.8f);
    }
}

/*
 * Side part that, on a physical collision with an operational Player-tagged object, makes that
 * player crash into the wall and stops camera tracking; every collision is logged.
 */
using Dralavel;
using UnityEngine;

public class Ground : BaseSide
{
    void OnCollisionEnter(Collision coll)
    {
        Debug.Log("coll:" + coll.transform.name);
        if (!coll.transform.CompareTag("Player")) return;
        PlayerProvider player = coll.transform.GetComponent<PlayerProvider>();
        if (player.MyState != ActorState.State.Operational) return;
        coll.transform.GetComponent<PlayerProvider>().OnCrashedWall();
        SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking(false);
    }
}

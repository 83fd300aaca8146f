/*
 * Applies the current environment's tree and player-road materials to a dash board's renderers.
 * When the player drives onto the board from the front, it launches the player with a jump and a
 * push, followed by a burst of vibration. When the player hits it from the side, it is handled as
 * an ordinary obstacle collision.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DashBoard : MonoBehaviour
{
    [SerializeField]
    private List<Renderer> dashBoradList;

    public Obstacle myObstacle;

    void Awake()
    {
        UpdateState();
    }

    /// <summary>
    /// Replaces the first two shared material slots of each renderer, so each renderer needs at
    /// least two slots.
    /// </summary>
    void UpdateState()
    {
        foreach (var rend in dashBoradList)
        {
            var mats = rend.sharedMaterials;
            mats[0] = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
            mats[1] = Dralavel.SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;
            rend.sharedMaterials = mats;
        }
    }


    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player")) return;

        var player = ((ThisGameManager)Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance).Player;
        // Players in the Ignore state pass through with no effect.
        if (player.MyState == Dralavel.ActorState.State.Ignore) return;

        var isFront = IsFront(coll.transform.position);

        // A side hit crashes the obstacle and reports a collision to the player, with no jump and
        // no boost.
        if(!isFront){
            myObstacle.Crash(coll.transform);
            player.OnCollideEnter(myObstacle.transform);
            return;
        }
        myObstacle.Crash(coll.transform);
        player.Jump();
        player.GetComponent<PlayerMover>().Axcel(15, player.transform.right * -52f, 1);
        StartCoroutine(PlayVibration());
    }

    /// <summary>
    /// Returns false only when the player is more than 4 units off to the side on x and within 4
    /// units on z. For example, an offset of (5,0,1) gives false, while (5,0,6) or (2,0,1) gives
    /// true.
    /// </summary>
    bool IsFront(Vector3 pos){
        Vector3 relativePos = pos - transform.position;
        if(Mathf.Abs(relativePos.x) > 4 && Mathf.Abs(relativePos.z) < 4 ){
            return false;
        }
        return true;
    }

    /// <summary>
    /// Six medium pulses spaced 0.075 s apart, about 0.45 s in total.
    /// </summary>
    IEnumerator PlayVibration(){
        for(int i = 0; i < 6; i++){
            Dralavel.SingletonMonoBehaviour<Dralavel.DralavelVibration>.Instance.MediumVibrate();
            yield return new WaitForSeconds(0.075f);
        }
    }
}

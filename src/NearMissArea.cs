/*
 * A trigger zone that scores a near miss when an Obstacle-tagged collider enters it, unless the
 * player is in the Ignore state. The score popup is placed at the obstacle point closest to the
 * zone and nudged sideways when it sits too close to the centre.
 */
using Dralavel;
using UnityEngine;

public class NearMissArea : MonoBehaviour
{
    private const string NearMissCountKey = "NearMissCount";

    [SerializeField]
    private PlayerProvider playerProvider;

    void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Obstacle")) return;
        if (playerProvider.MyState == ActorState.State.Ignore) return;

        var addScore = LevelManager.Instance.CurrentAddScore;
        var popupPos = coll.transform.position;
        popupPos = coll.ClosestPoint(transform.position);
        // If the popup lies within 1 unit of the zone centre on x, it is pushed 2 units further to
        // that side. For example, centre x 0 and point x 0.5 gives 2.5, and point x -0.3 gives
        // -2.3.
        if (Mathf.Abs(popupPos.x - transform.position.x) < 1){
            popupPos.x = popupPos.x + ((popupPos.x < transform.position.x ) ? -2 : 2);
        }
        ScoreManager.Instance.Increase(addScore, popupPos, LanguageTranslater.Loc("play.nearmiss"));
        playerProvider.TotalNearMissCount ++;
    }
}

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
        var vec = coll.transform.position;
        // The popup position is the obstacle point nearest this area's centre.
        vec = coll.ClosestPoint(transform.position);
        // A popup within one unit of the centre is pushed two units to its side so it does not sit
        // on the player.
        if (Mathf.Abs(vec.x - transform.position.x) < 1){
            vec.x = vec.x + ((vec.x < transform.position.x ) ? -2 : 2);
        }
        ScoreManager.Instance.Increase(addScore, vec, LanguageTranslater.Loc("play.nearmiss"));
        // Counts every entry, so one obstacle that re-enters scores again.
        playerProvider.TotalNearMissCount ++;
    }
}

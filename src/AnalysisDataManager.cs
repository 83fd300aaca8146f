/*
 * Reads the play's counters from the player, its PlayerMover and the level and money singletons,
 * then sends them with the fixed event key through AnalyticsManager. The values are whatever those
 * objects hold at the moment SendEvent runs.
 */
using Dralavel;
using HyperCasual.Analytics;

/// <summary>
/// Sends one analytics event per finished play (cleared or given up) with the play's counters.
/// </summary>
public class AnalysisDataManager : SingletonMonoBehaviour<AnalysisDataManager>
{
    /// <summary>
    /// The seven parameter names line up by position with the seven type arguments: level is the
    /// int, is_clear the bool, and so on, up to coin_count.
    /// </summary>
    static readonly EventKey<int, bool, int, float, float, int, int> PlayDataKey =
        new EventKey<int, bool, int, float, float, int, int>("play_data", "level", "is_clear",
            "axcel_count", "max_axcel_time", "jump_time", "near_miss_count", "coin_count");

    public void SendEvent(bool isClear)
    {
        var player = ((ThisGameManager)GameManager.Instance).Player;
        var mover = player.GetComponent<PlayerMover>();
        // The argument order must match the key's: level, clear flag, accel count, max accel time,
        // jump time, near misses, coins.
        AnalyticsManager.Instance.SendEvent(PlayDataKey, SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel,
            isClear, mover.TotalAxcelCount, mover.MaxAxcelTime, mover.TotalJumpTime, player.TotalNearMissCount,
            SingletonMonoBehaviour<MoneyManager>.Instance.TotalGetCoinCount);
    }
}

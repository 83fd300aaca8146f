using UnityEngine;

/// <summary>
///     パトカーの挙動クラス
/// </summary>
public class Patcar : CarSkin
{
    /// <summary>
    /// Lamp object that flashes while the car skin is active.
    /// </summary>
    [SerializeField] PatLamp patLamp;

    /// <summary>
    ///     子供クラスの実行
    /// </summary>
    protected override void OnActivate()
    {
        // Runs the base activation before starting the lamps.
        base.OnActivate();
        patLamp.Activate();
    }
}

/*
 * Empty virtual hooks a floor gimmick can override: setup with its floor, a reaction to each
 * spawned obstacle, and teardown.
 */
using UnityEngine;
using Dralavel;

public abstract class BaseGimmick : MonoBehaviour {
    public virtual void Prepare(BaseFloor myFloor) { }

    public virtual void OnSpawnObstacle(Obstacle obs) { }

    public virtual void Deactivate() { }
}

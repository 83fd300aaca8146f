/*
 * Places a floor whose center and deep-terrain renderers take the environment's road and
 * deep-ground materials before the base placement runs, then adds ground at the floor's end.
 */
using Dralavel;
using UnityEngine;


public class Cliff : BaseFloor {
    [SerializeField]
    private Renderer centerFloor, deepTerrian;

    protected override void Place(LevelTable.Floor floorInfo) {
        UpdateCenterColor();
        base.Place(floorInfo);
        SingletonMonoBehaviour<GroundManager>.Instance.PutGround(this, this.EndPos, SideType.Ground);
    }

    protected override void UpdateCenterColor() {
        this.centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;

        this.deepTerrian.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.DeepGroundMat;

    }
}

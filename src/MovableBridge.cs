/*
 * Runs a drawbridge floor: after placement the bridge may be turned around, and a coroutine then
 * raises and lowers it without end. UpdateState has to set isStart before Place for the turn to
 * apply. Place stops any running cycle before starting a new one, so repeated placement never runs
 * two loops.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

public class MovableBridge : AirSpace {
    [SerializeField]
    private bool isStart;

    [SerializeField]
    private List<Renderer> bridgePartsList;
    [SerializeField]
    private MapObject bridge;

    Coroutine moveCor;

    public void UpdateState(bool _isStart) {
        this.isStart = _isStart;
    }

    protected override void Place(LevelTable.Floor floorInfo) {
        base.Place(floorInfo);

        //  閉じたままスポーンしている（？）らしいので、無理やり回す
        if (!isStart) {
            // Bridges that are not the start are turned 180 degrees and moved 0.65 road widths
            // along Forward.
            this.bridge.Rotate(Vector3.up * 180, Space.World);
            this.transform.Translate(this.Forward * roadWidth * 0.65f);
        }

        if (moveCor != null) {
            StopCoroutine(moveCor);
        }
        moveCor = StartCoroutine(Move());
    }

    protected override void UpdateCenterColor() {
        if (this.centerFloor == null) {
            return;
        }
        centerFloor.sharedMaterial = SingletonMonoBehaviour<EnvironmentManager>.Instance.PlayerRoadMat;

        for (int cnt = 0; cnt < this.bridgePartsList.Count; cnt++) {
            var mat = this.bridgePartsList[cnt].sharedMaterial;
            // Each part ends up with the environment's TreeMat.
            mat = SingletonMonoBehaviour<EnvironmentManager>.Instance.TreeMat;
            this.bridgePartsList[cnt].sharedMaterial = mat;
        }
    }

    IEnumerator Move() {
        var euler = bridge.MyLocalRotation;
        // An x above 180 becomes negative, so 350 turns into -10.
        if (180 < euler.x) {
            euler.x = euler.x % 360 - 360;
        }

        while (true) {
            //  閉じた状態を維持
            yield return new WaitForSeconds(3f);
            //  上がる
            bridge.UpdateLocalRotation(euler, euler + Vector3.left * 40, 3, null);
            // Each cycle waits 3 + 4.5 + 3 = 10.5 seconds in total.
            yield return new WaitForSeconds(4.5f);
            //  下がる
            bridge.UpdateLocalRotation(euler + Vector3.left * 40, euler, 3, null);
            yield return new WaitForSeconds(3f);
        }
    }
}

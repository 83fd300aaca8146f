/*
 * Goal floor that scales its model to the road width and sits slightly above the road. When an
 * operational player touches it, it records progress, triggers level clear, turns off the model's
 * collision and fires paper effects along both road edges. GoalModel forwards both trigger enter
 * and stay here, so this can run on every physics step of an overlap, and only calls made while
 * the player is Operational get past the check.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;
using DG.Tweening;

public class Goal : BaseFloor
{
    MapModel mapModel;
    Spawner paperSpawner;
    protected override void Awake()
    {
        base.Awake();

        mapModel = GetComponentInChildren<MapModel>();
        paperSpawner = GetComponentInChildren<Spawner>();
    }
    protected override void Place(LevelTable.Floor floorInfo)
    {
        base.Place(floorInfo);
        var scale = Vector3.one;
        // For example, roadWidth 20 gives x 2 and z 1.5.
        scale.x = roadWidth * 0.1f;
        scale.z = roadWidth * 0.075f;
        mapModel.UpdateScale(scale);
        MoveWorldPos(MyWorldPos + Vector3.up * 0.03f);
    }

    protected override void OnHittedEnter(Transform coll)
    {
        var gm = (ThisGameManager)SingletonMonoBehaviour<GameManager>.Instance;
        if(gm.Player.MyState !=ActorState.State.Operational)
        {
            return;
        }

        SingletonMonoBehaviour<StageManager>.Instance.UpdateCurrentProgress(FloorId);
        SingletonMonoBehaviour<GameManager>.Instance.LevelClear();

        mapModel.UpdateCollisionEnable(false);
        StartCoroutine(ShowPaper());
    }

    IEnumerator ShowPaper()
    {
        float centerOffset = roadWidth / 2;
        for (int i = 0; i < 3; i++)
        {
            // Builds three rows 6 units apart along +z. Each row spawns at the left edge, waits
            // 0.1 s, then spawns at the right edge, for six effects over about 0.6 s.
            Vector3 pos = MyWorldPos;
            pos += Vector3.forward * i * 6;
            pos += Vector3.left * centerOffset;
            var effect = paperSpawner.Spawn().GetComponent<BaseEffect>();
            effect.PlayEffect(pos, 15);
            yield return new WaitForSeconds(0.1f);

            pos += Vector3.right * roadWidth;
            effect = paperSpawner.Spawn().GetComponent<BaseEffect>();
            effect.PlayEffect(pos, 15);
            yield return new WaitForSeconds(0.1f);
        }
    }
}

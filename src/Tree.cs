/*
 * A scenery tree that shows one model from treeList, chosen with ShowTree, and reports that
 * model's size through CurrentSize. On activation it takes a random yaw, and it deactivates when
 * it overlaps a floor or the player's road.
 */
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class Tree : MapObject {
    [SerializeField] Vector3 initScale = default;

    [SerializeField] List<MapModel> treeList = default;

    int currentNum;

    public Vector3 CurrentSize {
        // Reports the size of the model last picked by ShowTree; it is index 0 until then.
        get { return treeList[currentNum].ModelSize; }
    }

	protected override void Awake() {
		base.Awake();
	}

	protected override void OnActivate() {
        float value = 0;
        // Integer range 0–4 maps to a yaw of 0, 25, 50, 75 or 100 degrees.
        int rand = Random.Range(0, 5);
        switch(rand) {
            case 0:
                value = 0f;
                break;
            case 1:
                value = 25f;
                break;
            case 2:
                value = 50f;
                break;
            case 3:
                value = 75f;
                break;
            case 4:
                value = 100f;
                break;
        }

        UpdateWorldRotation(Vector3.up * value);
    }

    public void ShowTree(int num) {
        // Clamped to the last model, so one tree is always shown and CurrentSize stays in range.
        num = Mathf.Clamp(num, 0, treeList.Count - 1);
        currentNum = num;
        for (int i = 0; i < treeList.Count; i++) {
            if(i == num) {
                treeList[i].Show();
            }
            else {
                treeList[i].Hide();
            }
        }
    }

    private void OnTriggerEnter(Collider coll) {
        // Trees overlapping a floor or the player's road are removed so they never stand on the
        // track.
        if (coll.CompareTag("Floor") || coll.CompareTag("PlayerRoad")) {
            Deactivate();
        }
    }
}

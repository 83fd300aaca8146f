/*
 * Runs a car obstacle's lights, sound and look. Awake collects the child ObstacleLight components,
 * and they are shown when the car activates and hidden when it is launched or hits a barrier.
 * Start retextures whatever mapModel holds at that point, using a random texture from the current
 * enemy table. UpdateModel builds a model under the car and assigns it to mapModel, so it must run
 * before Start for that model to be the one retextured. A horn plays when the car enters a trigger
 * tagged NearMissArea.
 */
using Dralavel;
using UnityEngine;

public class BaseCar : Obstacle {
    [SerializeField] AudioClip hornSound = default;
    ObstacleLight[] lights;
    [SerializeField] Vector3 initScale = default;
    bool isTowCoin;
    const string AchievementKey = "BlowUpCarCount";

    protected override void Awake() {
        base.Awake();
        // Collected once, so a light added later is never toggled; the default overload also skips
        // children that are inactive at Awake.
        lights = GetComponentsInChildren<ObstacleLight>();
	}

    void Start() {
        SetUp();
    }

    protected override void OnActivate() {
        base.OnActivate();

        for (int i = 0; i < lights.Length; i++) {
            lights[i].Show();
        }
    }

    public override void Lanch() {
        for (int i = 0; i < lights.Length; i++) {
            lights[i].Hide();
        }
        base.Lanch();
    }

    protected virtual void OnTriggerEnter(Collider col) {
        // Only near-miss areas sound the horn; every other trigger contact is ignored here.
        if (!col.gameObject.CompareTag("NearMissArea")) {
            return;
        }

        SoundManager.Instance.Play(SoundType.SE, hornSound, SoundManager.Space.TwoD, 0, 0.5f);
    }

	public override void OnCrashBarrier(Vector3 centerPos) {
        for(int i = 0; i < lights.Length; i++) {
            lights[i].Hide();
        }
        base.OnCrashBarrier(centerPos);
    }

    protected void UpdateModel(GameObject prefab) {
        var model = Instantiate(prefab);
        model.name = "Model";
        model.tag = "Obstacle";
        model.layer = LayerMask.NameToLayer("Obstacle");
        model.transform.SetParent(transform);
        model.transform.localScale = initScale;
        BoxCollider boxCollider = model.AddComponent<BoxCollider>();
        // Unity fits the added BoxCollider to the model's bounds, then its width is cut by 0.01; a
        // 2-unit-wide model gets a 1.99 collider.
        boxCollider.size = new Vector3(boxCollider.size.x - 0.01f, boxCollider.size.y, boxCollider.size.z);

        mapModel = model.AddComponent<MapModel>();
    }

    void SetUp() {
        var st = (ThisStageManager)StageManager.Instance;
        var enemyTable = st.CurrentEnemyTable;
        var info = enemyTable.GetEnemyInfo(base.MySpawnerType);
        // With no table entry, or no color variation, the model keeps the material it was built
        // with.
        if(info == null) {
            return;
        }
        if(info.HasColorVariation == false) {
            return;
        }
        mapModel.UpdateMaterialTexture(info.GetRandomTexture());
    }
}

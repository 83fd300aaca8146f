/*
 * Controls a pooled, spinning coin. A spawner activates it with a type, and the type sets its
 * size. Through the required TargetTrackerCorutine component it can follow an obstacle at an
 * offset, and it stops following when deactivated. When the player touches it while not in the
 * Ignore state, it plays an effect and a sound, tells its spawner, adds money, vibrates and
 * deactivates.
 */
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(TargetTrackerCorutine))]
public class Coin : MapObject {
    public enum Type {
        Normal, Big
    }

    [SerializeField] AudioClip getSE = default;
    [SerializeField] AudioClip getBigSE = default;

    CoinSpawner mySpawner;

    /// <summary>
    /// Degrees per second around world up, scaled by frame time in Update.
    /// </summary>
    int rollSpeed = 60;
    Type myType;

    TargetTrackerCorutine targetTracker;

	protected override void Awake() {
		base.Awake();
        targetTracker = GetComponent<TargetTrackerCorutine>();
    }

	/// <summary>
	/// Spawner and type are stored before the base Activate, so OnActivate already sees the new
	/// type when it scales the coin.
	/// </summary>
	public void Activate(CoinSpawner spawner, Type type) {
        mySpawner = spawner;
        myType = type;
        Activate();
    }

    protected override void OnActivate() {
        base.OnActivate();
        
        if(myType == Type.Normal) {
            // Normal coins are half size; big coins are full width with 0.8 height, i.e. (1, 0.8,
            // 1).
            ChangeScale(Vector3.one * 0.5f);
        }
        else {
            if (myType == Type.Big) {
                ChangeScale(Vector3.one - Vector3.up * 0.2f);
            }
        }
    }

	protected override void OnDeactivate() {
		base.OnDeactivate();

        StopTrack();
    }

    /// <summary>
    /// The offset and target are set before tracking starts, so the tracker begins with the new
    /// values.
    /// </summary>
    public void StartTrack(Obstacle target, Vector3 diffDistance) {
        targetTracker.UpdateBasePos(diffDistance);
        targetTracker.UpdateTarget(target.transform);
        targetTracker.StartTrack(this);
    }

    void StopTrack() {
        targetTracker.StopTrack();
    }

    private void Update() {
        transform.Rotate(Vector3.up * Time.deltaTime * rollSpeed, Space.World);
    }

    private void OnTriggerEnter(Collider coll) {
        if (!coll.CompareTag("Player")) {
            return;
        }

        // Coins are not collected while the player is not operational (e.g. after a crash).
        if(((ThisGameManager)GameManager.Instance).Player.MyState == ActorState.State.Ignore) {
            return;
        }

        SpawnerType effectType = myType == Type.Normal ? SpawnerType.NormalCoinEffect : SpawnerType.BigCoinEffect;
        BaseEffect effect = ObjectPutter.Instance.PutObject(effectType).GetComponent<BaseEffect>();
        effect.PlayEffect(MyWorldPos);

        // mySpawner is set only by Activate(spawner, type); a coin activated another way would
        // have none here.
        mySpawner.OnCollect();

        // A normal coin earns 2 and a big coin earns 20.
        int earnVal = 2;
        if(myType == Type.Big) {
            earnVal = 20;
            SoundManager.Instance.Play(SoundType.SE, getBigSE, SoundManager.Space.TwoD,0,0.4f);
        }
        else {
            SoundManager.Instance.Play(SoundType.SE, getSE, SoundManager.Space.TwoD, 0, 0.4f);
        }

        MoneyManager.Instance.EarnOnView(earnVal);

        DralavelVibration.Instance.LightVibrate();

        // Deactivating also stops any obstacle tracking through OnDeactivate.
        Deactivate();
    }
}

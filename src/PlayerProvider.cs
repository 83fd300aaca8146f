/*
 * Acts as the hub for the player-controlled car. It caches its sibling components in Awake,
 * forwards Prepare and Init to each of them, and turns collisions, ground-contact changes and
 * failure conditions into C# events that other components subscribe to. Prepare must run before
 * play, because it sets up the operation observer and the siblings and subscribes OnGoal to the
 * game manager. The obstacle, wall, water and frame-out paths all end in Deactivate, which reports
 * the opposing obstacle and the current speed rate to the model and then to subscribers. PowerUp
 * and BecomeNormal only raise events; nothing here writes the mode.
 */
using System;
using System.Collections;
using System.Linq;
using UnityEngine;

/// <summary>ユーザーが操作するプレーヤークラス</summary>
[RequireComponent(typeof(PlayerState))]
[RequireComponent(typeof(PlayerModel))]
[RequireComponent(typeof(PlayerMover))]
[RequireComponent(typeof(PlayerEffect))]
[RequireComponent(typeof(PlayerTail))]
[RequireComponent(typeof(Dralavel.PlayerOperationObserver))]
public class PlayerProvider : Dralavel.ActorProvider
{
    /// <summary>状態</summary>
    private PlayerState playerState;
    /// <summary>モデル</summary>
    private PlayerModel playerModel;
    /// <summary>車両運用</summary>
    private PlayerMover playerMover;
    /// <summary>エフェクト</summary>
    private PlayerEffect playerEffect;
    /// <summary>残像</summary>
    private PlayerTail playerTail;
    /// <summary>衝突判定</summary>
    private PlayerCollider playerCollider;

    /// <summary>PowerUp状態で爆発させた時の処理</summary>
    public event Action onBlowUpAction;

    /// <summary>状態</summary>
    public Dralavel.ActorState.State MyState { get { return playerState.MyState; } }

    /// <summary>状態</summary>
    public PlayerState.Mode MyMode { get { return playerState.MyMode; } }

    /// <summary>スキン</summary>
    public CarSkin MyCarSkin { get { return playerModel.MyCarSkin; } }

    /// <summary>ワールド座標</summary>
    public Vector3 MyWorldPos { get { return transform.position; } }

    /// <summary>現在の速度レート</summary>
    public float CurrentSpeedRate { get { return playerMover.CurrentSpeedRate; } }

    /// <summary>現在の床</summary>
    public BaseFloor CurrentFloor { get { return playerMover.CurrentFloor; } }

    /// <summary>初期化</summary>
    private void Awake()
    {
        playerState = GetComponent<PlayerState>();
        playerModel = GetComponent<PlayerModel>();
        playerMover = GetComponent<PlayerMover>();
        playerEffect = GetComponent<PlayerEffect>();
        playerTail = GetComponent<PlayerTail>();
        // Unlike the other siblings, PlayerCollider is not listed in RequireComponent, so the
        // object must carry it for Prepare and Init to reach it.
        playerCollider = GetComponent<PlayerCollider>();
        // The near-miss total is reset only here, once per component lifetime; Init does not clear
        // it, so it carries across re-initialisation.
        TotalNearMissCount = 0;
    }

    /// <summary>下準備</summary>
    public void Prepare()
    {
        // 自分が対象の入力系
        GetComponent<Dralavel.PlayerOperationObserver>().Init(this, Dralavel.AdaptRatio.Width);
        // Each sibling is prepared in the same order it is later initialised. The OnGoal
        // subscription is added on every call, so calling Prepare twice would raise onGoalAction
        // twice per goal.
        playerState.Prepare();
        playerModel.Prepare();
        playerMover.Prepare();
        playerEffect.Prepare();
        playerTail.Prepare();
        playerCollider.Prepare();
        // イベント登録
        Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance.OnGoal += OnGoal;
    }

    /// <summary>初期化</summary>
    public override void Init()
    {
        // The base actor is initialised before any sibling.
        base.Init();
        playerState.Init();
        playerModel.Init();
        playerMover.Init();
        playerEffect.Init();
        playerTail.Init();
        playerCollider.Init();
    }

    /// <summary>総ニアミス回数</summary>
    public int TotalNearMissCount { get; set; }

    /// <summary>事前処理</summary>
    public event Action onActivateAction;

    /// <summary>事前処理</summary>
    public override void Activate()
    {
        if (!onActivateAction.IsNullOrEmpty())
        {
            onActivateAction();
        }
        // IsAir is cleared after subscribers run, so the car always starts an activation grounded.
        IsAir = false;
    }

    public event Action<Obstacle, float> onDeactivateAction;

    /// <summary>後処理</summary>
    private void Deactivate(Obstacle oppObstacle)
    {
        // The model is told first and receives the speed rate read at call time; subscribers then
        // get the same pair. The obstacle is null when reached through the parameterless overload.
        playerModel.Deactivate(oppObstacle, CurrentSpeedRate);
        if (onDeactivateAction.IsNullOrEmpty()) { return; }
        onDeactivateAction(oppObstacle, CurrentSpeedRate);
    }

    protected override void Deactivate()
    {
        // Wall, water and frame-out failures come through here with no obstacle, so the model and
        // onDeactivateAction subscribers must accept null.
        Deactivate(null);
    }

    /// <summary>リアクティベート処理</summary>
    public event Action onReactivateAction;

    /// <summary>リアクティベート処理</summary>
    public override void Reactivate()
    {
        // Searches a sphere-form area of size 5 on each axis around the model's previous position
        // on the Obstacle layer. Each hit is mapped to its MapModel's map object, so every hit is
        // expected to carry a MapModel. ToArray finishes the query before any object is
        // deactivated.
        var nearObjects = Dralavel.ObjectSearcher.GetObject(Dralavel.ObjectSearcher.Form.Sphere, playerModel.PrevPos, Vector3.one * 5f, LayerMask.GetMask("Obstacle")).Select((n) => n.GetComponent<Dralavel.MapModel>().MapObj).ToArray();
        foreach (Dralavel.MapObject nearObject in nearObjects)
        {
            nearObject.Deactivate();
        }
        // PowerUp is dropped before subscribers run and before the state is reactivated.
        if (MyMode == PlayerState.Mode.PowerUp)
        {
            BecomeNormal();
        }
        // The state is reactivated even when nothing is subscribed to onReactivateAction.
        if (!onReactivateAction.IsNullOrEmpty()) { onReactivateAction(); }
        playerState.Reactivate();
    }

    /// <summary>ゴール処理</summary>
    public event Action onGoalAction;

    /// <summary>
    /// ゴール処理
    /// </summary>
    private void OnGoal()
    {
        if (!onGoalAction.IsNullOrEmpty())
        {
            onGoalAction();
        }
    }

    /// <summary>接触判定</summary>
    public override void OnCollideEnter(Transform coll)
    {
        // Contacts are ignored while Idle, and only transforms tagged Obstacle are handled.
        if (MyState == Dralavel.ActorState.State.Idle) { return; }
        if (coll.CompareTag("Obstacle"))
        {
            OnCollide(coll.GetComponent<Obstacle>());
        }
    }

    /// <summary>接触判定</summary>
    private void OnCollide(Obstacle oppObstacle)
    {
        switch (MyMode)
        {
            // In Normal mode the failure reason is recorded first, then the player is deactivated
            // with the obstacle, and only then does the obstacle react to the crash.
            case PlayerState.Mode.Normal:
                // 障害物へ接触
                CrashedObstacle();
                Deactivate(oppObstacle);
                oppObstacle.OnCrashToPlayer(transform);
                break;
            // In PowerUp the player survives: subscribers handle the blow-up and a return to
            // Normal is requested. Any other mode does nothing.
            case PlayerState.Mode.PowerUp:
                // 障害物へ接触
                if (!onBlowUpAction.IsNullOrEmpty())
                {
                    onBlowUpAction();
                }
                BecomeNormal();
                break;
        }
    }

    /// <summary>入力前の更新</summary>
    public override void UpdateOperationState(TouchInfo touchInfo, Vector2 normalizedDistanceToDrag, Vector2 normalizedDistanceToPrevTapPos, float touchTime)
    {
        // Input handling is forwarded unchanged to the mover.
        playerMover.UpdateUpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos, touchTime);
    }

    /// <summary>更新</summary>
    private void Update()
    {
        // Ground contact is sampled every frame unless Idle.
        if (MyState == Dralavel.ActorState.State.Idle) { return; }
        // 地面に接しているか取得
        var worldPos = MyWorldPos + Vector3.up;
        var boxSize = Vector3.one * 0.5f;
        // Two downward sphere casts start one unit above the car, offset 0.37 behind and 0.37
        // ahead, each reaching 0.72 on the Floor layer; a hit from either counts as grounded.
        var isHit = Dralavel.ObjectSearcher.RaycastHit(Dralavel.ObjectSearcher.Form.Sphere, worldPos + Vector3.back * 0.37f, boxSize, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null
            || Dralavel.ObjectSearcher.RaycastHit(Dralavel.ObjectSearcher.Form.Sphere, worldPos + Vector3.forward * 0.37f, boxSize, Vector3.down, 0.72f, LayerMask.GetMask("Floor")) != null;
        // 地面に接している状態の切り替わり時にアクションを行う
        if (prevIsHit == isHit && prevIsAir == IsAir) { return; }
        // Changes are edge-triggered. For example, a grounded frame stores hit=true and air=false.
        // On the next frame with no hit the values differ, IsAir is false, and Jump starts. On
        // later frames nothing changes until the jump coroutine sets IsAir. That frame matches
        // neither branch, and the next hit calls Land.
        prevIsHit = isHit;
        prevIsAir = IsAir;
        // Being airborne and grounded at once means a landing; airborne with no hit, or grounded
        // with a hit, needs no action.
        if (IsAir && isHit)
        {
            Land();
            return;
        }
        if (!IsAir && !isHit)
        {
            Jump();
            return;
        }
    }

    /// <summary>空中にいるか</summary>
    public bool IsAir { get; private set; }

    /// <summary>1つ前の接触フラグ</summary>
    private bool prevIsHit;

    /// <summary>1つ前の空中フラグ</summary>
    private bool prevIsAir;

    /// <summary>ジャンプアクション</summary>
    public event Action onJumpAction;

    /// <summary>ジャンプ処理</summary>
    public void Jump()
    {
        // Restarting cancels any pending jump, so only one delay runs at a time.
        if (jumpCor != null)
        {
            StopCoroutine(jumpCor);
        }
        jumpCor = StartCoroutine(OnJump());
    }

    /// <summary>ジャンプコルーチン</summary>
    private Coroutine jumpCor;

    /// <summary>ジャンプコルーチン</summary>
    private IEnumerator OnJump()
    {
        // Losing contact only counts as a jump after about 0.2 seconds of frame time. At 60 fps
        // that is roughly 12 frames. If contact returns within the delay, IsAir still becomes true
        // afterwards, and the next Update, seeing the hit, calls Land at once.
        float countTime = 0f;
        float duration = 0.2f;
        float alpha = 0f;
        while (alpha < 1f)
        {
            countTime += Time.deltaTime;
            alpha = Mathf.Clamp01(countTime / duration);
            yield return null;
        }
        // The state is rechecked after the delay, because the player may have gone Idle meanwhile.
        if (MyState == Dralavel.ActorState.State.Idle) { yield break; }
        IsAir = true;
        if (!onJumpAction.IsNullOrEmpty())
        {
            onJumpAction();
        }
    }

    /// <summary>ジャンプ後処理アクション</summary>
    public event Action onLandAction;

    /// <summary>ジャンプ後処理</summary>
    private void Land()
    {
        // Stopping the coroutine keeps a pending jump from setting IsAir again after landing.
        IsAir = false;
        if (jumpCor != null)
        {
            StopCoroutine(jumpCor);
        }
        if (onLandAction.IsNullOrEmpty()) { return; }
        onLandAction();
    }

    /// <summary>パワー状態への移行アクション</summary>
    public event Action onPowerUpAction;

    /// <summary>PowerUp</summary>
    public void PowerUp()
    {
        // Repeated requests in PowerUp are dropped. The actual mode switch is left to
        // onPowerUpAction subscribers.
        if (playerState.MyMode == PlayerState.Mode.PowerUp) { return; }
        if (onPowerUpAction.IsNullOrEmpty()) { return; }
        onPowerUpAction();
    }

    /// <summary>通常状態への移行アクション</summary>
    public event Action onBecomeNormalAction;

    /// <summary>PowerUpから通常に戻る</summary>
    public void BecomeNormal()
    {
        // This is the mirror of PowerUp: it does nothing in Normal and relies on subscribers to
        // change the mode.
        if (playerState.MyMode == PlayerState.Mode.Normal) { return; }
        if (onBecomeNormalAction.IsNullOrEmpty()) { return; }
        onBecomeNormalAction();
    }

    /// <summary>指定時間待ってアクションを行う</summary>
    public void DoAfterAction(float duration, Action onAction)
    {
        // Only one delayed action exists at a time. A new call cancels the pending one, whose
        // onAction then never runs.
        if (afterActionCor != null)
        {
            StopCoroutine(afterActionCor);
        }
        afterActionCor = StartCoroutine(AfterAction(duration, onAction));
    }

    /// <summary>AfterActionのコルーチン</summary>
    private Coroutine afterActionCor;

    /// <summary>AfterAction</summary>
    private IEnumerator AfterAction(float duration, Action onAction)
    {
        yield return new WaitForSeconds(duration);
        // The action is invoked without a check, so callers must pass a non-null delegate.
        onAction();
    }

    /// <summary>ブレーキアクション</summary>
    public event Action<float> onBrakeAction;

    /// <summary>ブレーキ開始</summary>
    public void OnBrake(float speedRate)
    {
        if (onBrakeAction.IsNullOrEmpty()) { return; }
        onBrakeAction(speedRate);
    }

    /// <summary>ブレーキ終了アクション</summary>
    public event Action<bool> onEndBrakeAction;

    /// <summary>ブレーキ終了</summary>
    public void OnEndBrake(bool isMove)
    {
        if (onEndBrakeAction.IsNullOrEmpty()) { return; }
        onEndBrakeAction(isMove);
    }

    /// <summary>壁への衝突処理アクション</summary>
    public event Action onCrashedWallAction;

    /// <summary>壁へ衝突した</summary>
    public void OnCrashedWall()
    {
        // The wall path runs the event, drops PowerUp and deactivates with no obstacle. After 0.5
        // seconds it sets the continue panel's failure type from the ad manager and ends the game.
        if (MyState == Dralavel.ActorState.State.Idle) { return; }
        if (!onCrashedWallAction.IsNullOrEmpty())
        {
            onCrashedWallAction();
        }
        if (MyMode == PlayerState.Mode.PowerUp) { BecomeNormal(); }
        Deactivate();
        DoAfterAction(0.5f, () =>
        {
            Dralavel.SingletonMonoBehaviour<Dralavel.PanelSwitcher>.Instance.GetPanel<Dralavel.ContinuePanel>(PanelType.Continue).FailureType = Dralavel.SingletonMonoBehaviour<DralavelAdManager>.Instance.GetSubmergedKey;
            Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance.GameOver();
        });
    }

    /// <summary>障害物への衝突処理アクション</summary>
    public event Action onCrashedObstacleAction;

    /// <summary>障害物へ衝突した</summary>
    private void CrashedObstacle()
    {
        // The failure reason is set even when nobody subscribes.
        if (!onCrashedObstacleAction.IsNullOrEmpty()) { onCrashedObstacleAction(); }
        // This only records the failure reason. Ending the game is left to the deactivation
        // subscribers.
        Dralavel.SingletonMonoBehaviour<Dralavel.PanelSwitcher>.Instance.GetPanel<Dralavel.ContinuePanel>(PanelType.Continue).FailureType = Dralavel.SingletonMonoBehaviour<DralavelAdManager>.Instance.GetCrashKey;
    }

    /// <summary>水没アクション</summary>
    public event Action onSubmergedAction;

    /// <summary>水没した</summary>
    public void OnSubmerged()
    {
        // The water path follows the same order as the wall path: event, PowerUp dropped,
        // deactivation, then the failure type and game over after 0.5 seconds.
        if (MyState == Dralavel.ActorState.State.Idle) { return; }
        if (!onSubmergedAction.IsNullOrEmpty())
        {
            onSubmergedAction();
        }
        if (MyMode == PlayerState.Mode.PowerUp) { BecomeNormal(); }
        Deactivate();
        DoAfterAction(0.5f, () =>
        {
            Dralavel.SingletonMonoBehaviour<Dralavel.PanelSwitcher>.Instance.GetPanel<Dralavel.ContinuePanel>(PanelType.Continue).FailureType = Dralavel.SingletonMonoBehaviour<DralavelAdManager>.Instance.GetSubmergedKey;
            Dralavel.SingletonMonoBehaviour<Dralavel.GameManager>.Instance.GameOver();
        });
    }

    /// <summary>フレームアウトした</summary>
    public void OnFrameOut()
    {
        // Leaving the frame has no delay and no GameOver call here. The model handles it first,
        // then the failure type is recorded before deactivation notifies subscribers.
        if (MyState == Dralavel.ActorState.State.Idle) { return; }
        if (MyMode == PlayerState.Mode.PowerUp) { BecomeNormal(); }
        playerModel.OnFrameOut();
        Dralavel.SingletonMonoBehaviour<Dralavel.PanelSwitcher>.Instance.GetPanel<Dralavel.ContinuePanel>(PanelType.Continue).FailureType = Dralavel.SingletonMonoBehaviour<DralavelAdManager>.Instance.GetFrameOutKey;
        Deactivate();
    }
}

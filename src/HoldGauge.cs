/*
 * A hold-to-charge gauge that follows the player on screen. While the player is grounded, holding
 * a touch fills it and releasing drains it. Reaching the top switches the player to power-up, and
 * reaching the bottom returns it to normal. Blow-up, reactivation and this part's activation
 * restart the gauge empty. Deactivation by an obstacle or reaching the goal stop and empty it. The
 * fill is kept between 0.1 and 0.9.
 */
using Dralavel;
using UnityEngine;

public class HoldGauge : GaugeParts
{
    private PlayerProvider playerProvider;
    private bool isActive;

    /// <summary>
    /// Scales the per-frame lerp toward the player's screen position; higher values follow more
    /// tightly.
    /// </summary>
    [SerializeField, Range(1, 10)]
    private int smooth = 8;

    [SerializeField, Range(0.1f, 5f)]
    private float progressSpeed = 1f;

    protected override void Awake()
    {
        base.Awake();

        minValue = 0.1f;
        maxValue = 0.9f;
        // A PlayerProvider must exist in the scene, because all the event handlers below are
        // attached to it once here.
        playerProvider = FindObjectOfType(typeof(PlayerProvider)) as PlayerProvider;
        playerProvider.onBlowUpAction += () => Lanch();
        playerProvider.onDeactivateAction += (opp, speedRate) => Reset(opp, speedRate);
        playerProvider.onReactivateAction += () => Lanch();
        playerProvider.onGoalAction += () => Reset();
        // On player activation the gauge is placed 100 pixels below the player's screen position.
        playerProvider.onActivateAction += () => OnStart();
    }

    private void OnStart()
    {
        Vector3 screenPos = SingletonMonoBehaviour<CameraProvider>.Instance.GetScreenPos(playerProvider.MyWorldPos);
        screenPos.y -= 100;
        MovePosition(screenPos);
    }

    protected override void OnActivate()
    {
        base.OnActivate();

        Lanch();
    }

    private void Lanch()
    {
        Reset();
        // Resetting first means each start begins empty with no fill coroutine still running.
        isActive = true;
    }

    private void Reset(Obstacle opp, float speedRate)
    {
        Reset();
    }

    private void Reset()
    {
        isActive = false;
        // Stops a running fill coroutine from the base gauge before the fill is reset.
        if (fillCor is not null)
            StopCoroutine(fillCor);
        ResetFillAmount();
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();

        isActive = false;
    }

    void Update()
    {
        if (!isActive)
            return;

        // 位置を格納し、合わせる
        SyncPos();

        TouchInfo touch = TapUtility.GetTouchInfo();

        // Fixed at 1, so the rates depend only on progressSpeed and the drain factor.
        float speedRate = 1f;

        // While airborne the gauge still follows the player but neither fills nor drains.
        if (playerProvider.IsAir)
            return;

        //押してる場合増えていく
        if (touch == TouchInfo.Stationary || touch == TouchInfo.Moved)
            ProgressGauge(speedRate);

        //押してない場合残っているので、減らしていく
        else
            DecreaseGauge(speedRate);
    }

    private void SyncPos()
    {
        Vector3 worldPos = playerProvider.MyWorldPos;
        worldPos.z -= 1.7f;
        rectTrans.position = Vector3.Lerp(rectTrans.position, RectTransformUtility.WorldToScreenPoint(Camera.main, worldPos), Time.deltaTime * smooth);
    }

    /// <summary> 押している間の増加 </summary>
    private void ProgressGauge(float rate)
    {
        if(fillArea.FillAmount == maxValue)
            return;

        // With progressSpeed 1 at 60 fps, each frame adds about 0.0167, so filling from 0.1 to 0.9
        // takes roughly 0.8 seconds.
        float nextRate = Mathf.Clamp(fillArea.FillAmount + progressSpeed * Time.deltaTime * rate, minValue, maxValue);
        UpdateFillAmount(nextRate, 0.1f);

        // PowerUp is called on each frame the clamped value sits at the top.
        if (maxValue <= nextRate)
            playerProvider.PowerUp();
    }

    /// <summary> 離している間の減少 </summary>
    private void DecreaseGauge(float rate)
    {
        if(fillArea.FillAmount == minValue)
            return;

        // Draining runs 1.8 times the fill speed, or 2.5 times in power-up. At progressSpeed 1,
        // draining from 0.9 to 0.1 in power-up takes about 0.32 seconds.
        float adjust = 1.8f;

        if (playerProvider.MyMode == PlayerState.Mode.PowerUp)
            adjust = 2.5f;

        float nextRate = Mathf.Clamp(fillArea.FillAmount - progressSpeed * adjust * Time.deltaTime * rate, minValue, maxValue);
        UpdateFillAmount(nextRate, 0.1f);

        // Reaching the bottom returns the player to normal mode.
        if (nextRate <= minValue)
            playerProvider.BecomeNormal();
    }
}

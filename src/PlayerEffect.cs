/*
 * Turns PlayerProvider state events into effects, sounds, camera actions and vibration. Prepare
 * fetches the provider and subscribes every handler, so it must run before those events fire. The
 * brake sound starts on brake and is stopped by clip name on brake end and on deactivation.
 * Power-up and return to normal swap the headlight settings and camera zoom. Jump and land time
 * the airtime to choose the vibration strength. OnPraise and OnAxcel are public and are called
 * directly rather than through events.
 */
using System.Linq;
using Dralavel;
using UnityEngine;
public class PlayerEffect : ActorEffect {

    [SerializeField]
    private BaseEffect explodeEffect;
    [SerializeField]
    private BaseEffect barrierEffect;
    [SerializeField]
    private BaseEffect crashEffect;
    [SerializeField]
    private BaseEffect praiseEffect;
    [SerializeField]
    private BaseEffect onAxcelEffect;

    [SerializeField]
    private AudioClip impactSound;
    [SerializeField]
    private AudioClip brakeSound;
    [SerializeField]
    private AudioClip crashSound;
    [SerializeField]
    private AudioClip goalSound;

    [SerializeField]
    [Range(0.1f, 20f)]
    private float explodeRange = 5f;

    [SerializeField]
    private Light frontlight;

    private PlayerProvider provider;

    /// <summary>
    /// Time.time at the last jump, read by OnLand to measure airtime.
    /// </summary>
    private float timer;

    public void Prepare()
    {
        provider = GetComponent<PlayerProvider>();
        provider.onBrakeAction += OnBrake;
        provider.onEndBrakeAction += OnEndBrake;
        provider.onBecomeNormalAction += BecomeNormal;
        provider.onPowerUpAction += PowerUp;
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;
        provider.onReactivateAction += Reactivate;
        provider.onBlowUpAction += PlayBlowUpEffect;
        provider.onCrashedWallAction += OnCrashedWall;
        provider.onCrashedObstacleAction += OnCrashedObstacle;
        provider.onJumpAction += OnJump;
        provider.onLandAction += OnLand;
    }


    public override void Init()
    {

    }

    private void Deactivate(Obstacle opp, float speedRate)
    {
        // Stops by the same clip name OnBrake plays, so a brake squeal still playing at
        // deactivation is cut off.
        SoundManager.Instance.Stop(SoundType.SE, brakeSound.name);
    }


    private void Reactivate()
    {
        ShowBarrier();
    }

    private void PlayBlowUpEffect()
    {
        Vector3 center = transform.position;
        // The search size is explodeRange halved on each axis, for example 2.5 for the default of
        // 5.
        Vector3 size = Vector3.one * explodeRange / 2;
        var mask = LayerMask.GetMask("Obstacle");

        // Searches only the "Obstacle" layer, and every hit must carry a MapModel. ToArray gathers
        // all targets before any of them is launched.
        foreach (var target in ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, center, size, mask).Select(n => n.GetComponent<MapModel>().MapObj).ToArray())
        {
            target.Lanch();
        }

        explodeEffect.Play();
        DralavelVibration.Instance.SuccessVibrate();
        SoundManager.Instance.Play(SoundType.SE, impactSound, SoundManager.Space.TwoD, 0, 0.8f);
    }

    private void ShowBarrier()
    {
        barrierEffect.PlayEffect(transform.position);
    }

    private void BecomeNormal()
    {
        // The normal state uses a 40° spot at intensity 10, against 50° and 20 for power-up. The
        // zoom-in is stopped before zooming out to 45.
        frontlight.spotAngle = 40;
        frontlight.intensity = 10;
        CameraProvider.Instance.StopAction(CameraFunctionType.ZOOM_IN);
        CameraProvider.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, 0.25f, 45f);
    }

    private void PowerUp()
    {
        frontlight.spotAngle = 50;
        frontlight.intensity = 20;

        CameraProvider.Instance.PlayAction(CameraFunctionType.ZOOM_IN, 0.25f, 50f);
    }


    private void OnBrake(float speedRate)
    {
        // No brake sound plays once the player is in the Goal state.
        if (provider.MyState != ActorState.State.Goal)
        {
            SoundManager.Instance.Play(SoundType.SE, brakeSound, SoundManager.Space.TwoD, 0, 0.8f);
        }
    }

    private void OnEndBrake(bool isMove)
    {
        SoundManager.Instance.Stop(SoundType.SE, brakeSound.name);
    }

    private void OnCrashedWall()
    {
        var skin = GetComponent<PlayerProvider>().MyCarSkin;
        crashEffect.PlayEffect(skin.ThemaColor);
        SoundManager.Instance.Play(SoundType.SE, crashSound, SoundManager.Space.TwoD, 0, 0.8f);
        CameraProvider.Instance.PlayAction(CameraFunctionType.SHAKE, 0.6f, 0.3f);
    }

    private void OnCrashedObstacle()
    {
        var skin = GetComponent<PlayerProvider>().MyCarSkin;
        crashEffect.PlayEffect(skin.ThemaColor);
        SoundManager.Instance.Play(SoundType.SE, crashSound, SoundManager.Space.TwoD, 0, 0.8f);
    }

    private void OnGoal()
    {
        SoundManager.Instance.Play(SoundType.SE, goalSound, SoundManager.Space.TwoD, 0, 0.8f);
    }

    private void OnJump()
    {
        timer = Time.time;
    }

    private void OnLand()
    {
        var duration = Time.time - timer;
        // Airtime over 1.5 s gives a medium vibration. For example, a jump at 10.0 s and a landing
        // at 12.0 s gives 2.0, which is medium, while exactly 1.5 gives light.
        if(1.5f < duration)
        {
            DralavelVibration.Instance.MediumVibrate();
        }
        else
        {
            DralavelVibration.Instance.LightVibrate();
        }
    }

    public void OnPraise()
    {
        // Fetches a praise effect from ObjectPutter and plays it 4 units ahead of the player.
        var praise = ObjectPutter.Instance.PutObject(SpawnerType.PraiseEffect).GetComponent<BaseEffect>();
        praise.PlayEffect(transform.position + transform.forward * 4f);
    }
    public void OnAxcel()
    {
        CameraProvider.Instance.PlayAction(CameraFunctionType.ZOOM_IN, 0.25f, 55f);
        // Zooms in to 55. The callback handed to Play stops that zoom-in and zooms back out to 45.
        onAxcelEffect.Play(() => {
            CameraProvider.Instance.StopAction(CameraFunctionType.ZOOM_IN);
            CameraProvider.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, 0.6f, 45f);
        });
    }
}

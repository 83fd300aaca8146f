/*
 * Plays the car's engine sound, with its pitch following the player's speed rate through the
 * shared car-part lifecycle. Activate and Reactivate restart the pitch coroutine and restore the
 * volume captured in Awake, which must run first because it fetches the AudioSource. Deactivate
 * stops the coroutine and the audio. The first Activate also hooks the game manager's goal event
 * to fade the sound out over 1.5 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using Dralavel;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
public class AxcelSound : BaseCarParts
{
    private AudioSource myAudio;
    private bool isInit;

    /// <summary>
    /// Each start stops the previous handle first, so at most one pitch loop runs.
    /// </summary>
    private Coroutine soundCor = null;

    /// <summary>
    /// The last pitch written, so the pitch is only assigned when the target changes.
    /// </summary>
    private float prevPicth;
    private float baseVolume;
    private void Awake()
    {
        myAudio = GetComponent<AudioSource>();
        baseVolume = myAudio.volume;
    }

    public override void Activate()
    {
        if(soundCor != null)
        {
            StopCoroutine(soundCor);
        }
        soundCor = StartCoroutine(Sound());
        myAudio.volume = baseVolume;
        myAudio.Play();

        // Subscribes once, however many times Activate is called.
        if (!isInit)
        {
            isInit = true;
            GameManager.Instance.OnGoal += () =>
            {
                StartCoroutine(DoMute(1.5f));
            };
        }
    }

    public override void Deactivate()
    {
        if(soundCor != null)
        {
            StopCoroutine(soundCor);
        }
        myAudio.Stop();
    }

    public override void Reactivate()
    {
        if(soundCor != null)
        {
            StopCoroutine(soundCor);
        }
        soundCor = StartCoroutine(Sound());
        myAudio.volume = baseVolume;
        myAudio.Play();
    }

    private IEnumerator Sound()
    {
        var player = ((ThisGameManager)GameManager.Instance).Player.GetComponent<PlayerMover>();
        while (true)
        {
            yield return null;

            var currentSpeedRate = player.CurrentSpeedRate;
            // A rate of 0 gives pitch 1, 0.5 gives 1.5 and 1 gives 2. Mathf.Lerp clamps the rate,
            // so the pitch stays within 1 to 2.
            var targetPitch = Mathf.Lerp(1.0f, 2.0f, currentSpeedRate);
            if (prevPicth != targetPitch)
            {
                myAudio.pitch = targetPitch;
                prevPicth = targetPitch;
            }
        }
    }

    private IEnumerator DoMute(float duration)
    {
        float time = 0;
        float rate = 0;
        while (rate < 1.0f)
        {
            time += Time.deltaTime;
            rate = Mathf.Clamp01(time / duration);

            // Fades from 0.05 to 0, whatever baseVolume is. For example, at 0.75 s of a 1.5 s fade
            // the volume is 0.025, and the loop ends once the rate reaches 1.
            var volume = Mathf.Lerp(0.05f, 0.0f, rate);
            myAudio.volume = volume;
            yield return null;
        }
    }
}

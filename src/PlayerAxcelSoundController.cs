/*
 * Eases an acceleration sound on a serialized AudioSource in and out using a timed interpolation
 * helper and quadratic easing curves. AxcelStart ramps the volume to 1 and the pitch to maxPitch
 * over 1.2 seconds. AxcelStop ramps the volume to 0 and the pitch to minPitch over 0.5 seconds,
 * then stops the source. Both run through FloatLerp, which hands each step a 0-to-1 progress
 * value.
 */
using System;
using System.Collections;
using Dralavel;
using UnityEngine;

public class PlayerAxcelSoundController : MonoBehaviour
{
    [SerializeField]
    private AudioSource source;
    private PlayerProvider provider;
    private float minPitch = 0.3f;
    private float maxPitch = 0.6f;
    private void Start()
    {
    }

    public void StartAxcel()
    {
    }

    public void RestartAxcel()
    {
    }

    public void StopAxcel()
    {
    }

    IEnumerator AxcelStart(float startVolume, float startPitch)
    {
        source.volume = startVolume ;
        yield return FloatLerp(1.2f, t =>
        {
            source.volume = Mathf.Lerp(startVolume, 1.0f, InQuad(t));
            source.pitch = Mathf.Lerp(startPitch, maxPitch, InQuad(t));
        });
    }

    IEnumerator AxcelStop()
    {
        var startVolume = source.volume ;
        var startPitch = source.pitch ;
        yield return FloatLerp(0.5f, t =>
        {
            source.volume = Mathf.Lerp(startVolume, 0.0f, InQuad(t));
            // The pitch eases out while the volume eases in. At t = 0.5 the pitch has moved 75% of
            // the way but the volume only 25%.
            source.pitch = Mathf.Lerp(startPitch, minPitch, OutQuad(t));
        });
        source.Stop();
    }

    /// <summary>
    /// Calls the action every frame with elapsed/duration. The last in-loop call can exceed 1, for
    /// example 1.21/1.2, which Mathf.Lerp clamps, and the final action(1f) pins the exact end
    /// value.
    /// </summary>
    IEnumerator FloatLerp(float duration, Action<float> action)
    {
        float t = 0;
        while(true)
        {
            t += Time.deltaTime;
            action(t / duration);
            if(t > duration)
            {
                action(1f);
                yield break;
            }

            yield return null;
        }
    }

    private float InQuad(float x)
    {
        return x * x;
    }

    private float OutQuad(float x)
    {
        // For example, 0.5 maps to 1 - 0.25 = 0.75.
        return 1 - InQuad(1 - x);
    }
}

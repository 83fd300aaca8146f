/*
 * Sets a Light's intensity at once or fades it over time. A fade records the current intensity as
 * its start and the target as its end, and stops any earlier fade. It then runs a coroutine that
 * advances a 0–1 rate on unscaled time, optionally reshapes that rate with an AnimationCurve, and
 * calls onFinish at the end.
 */
using System.Collections;
using UnityEngine;

public class DirectionalLight : MonoBehaviour{

    Light myLight;
    float startValue;
    float endValue;

    Coroutine intensityCor;

    void Awake()
    {
        myLight = GetComponent<Light>();
    }

    /// <summary>
    /// Without a curve the fade is linear in time.
    /// </summary>
    void UpdateIntensity(AnimationCurve animationCurve, float currentRate){
        if(animationCurve != null)
            currentRate = animationCurve.Evaluate(currentRate);
        myLight.intensity = Mathf.Lerp(startValue, endValue, currentRate);
    }

    public void UpdateIntensity(float idealValue){
        myLight.intensity = idealValue;
    }

    public void UpdateIntensity(float idealValue, float duration){
        UpdateIntensity(null, idealValue, duration, null);
    }

    /// <summary>
    /// Snaps to startValue first so that the fade reads it as its starting intensity.
    /// </summary>
    public void UpdateIntensity(float startValue, float idealValue, float duration, System.Action onFinish = null){
        UpdateIntensity(startValue);
        UpdateIntensity(null, idealValue, duration, onFinish);
    }

    public void UpdateIntensity(AnimationCurve animationCurve, float idealValue, float duration, System.Action onFinish = null){
        startValue = myLight.intensity;
        endValue = idealValue;
        // Keeps time / duration finite; the fade then completes on its first frame.
        if(duration <= 0){
            duration = 0.001f;
        }
        if (intensityCor != null){
            StopCoroutine(intensityCor);
        }

        intensityCor = StartCoroutine(DoCoroutine(duration, animationCurve, UpdateIntensity, onFinish));
    }

    protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, System.Action<AnimationCurve, float> action, System.Action onFinish)
    {
        float time = 0;
        float currentRate = 0;

        while (currentRate < 1){
			// Unscaled time keeps fades moving even when the time scale is changed.
			time += Time.unscaledDeltaTime;
            // Clamping makes the last step use rate 1, so without a curve the intensity ends
            // exactly at endValue.
            currentRate = Mathf.Clamp01(time / duration);
            action(animationCurve, currentRate);
            yield return null;
        }
        if(onFinish != null){
            onFinish();
        }
    }

}

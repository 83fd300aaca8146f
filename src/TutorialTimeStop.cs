/*
 * A tutorial trigger that stops time while the player holds a touch. On the player's entry it
 * fades the time scale and the light to zero and waits for release. It then restores time and
 * light, releases the road, and hides the spot 0.1 seconds later. When canUse is false, or
 * NeedlessTimeStop is called, it only releases the road. Each of these paths disables the
 * collider, so it acts once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Dralavel;

public class TutorialTimeStop : MonoBehaviour
{
    [SerializeField]
    private TutorialStop myRoad = null;
    [SerializeField]
    private TutorialSpot spot = null;

    private DirectionalLight myLight = null;

    [HideInInspector]
    public bool canUse = true;

    void Awake()
    {
        myLight = FindObjectOfType<DirectionalLight>();
    }

    private void OnTriggerEnter(Collider coll)
    {
        if (!coll.CompareTag("Player"))
            return;

        // Lets other code skip the pause while still releasing the road.
        if (!canUse)
        {
            myRoad.OnRelease();
            GetComponent<Collider>().enabled = false;

            return;
        }

        StartCoroutine(TimerStoper());
        GetComponent<Collider>().enabled = false;
    }

    public void NeedlessTimeStop()
    {
        myRoad.OnRelease();
        GetComponent<Collider>().enabled = false;
    }

    IEnumerator TimerStoper()
    {
        // Sampled before time stops; if no touch is held at that moment, the loop exits at once
        // and time is restored right away.
        TouchInfo touchInfo = TapUtility.GetTouchInfo();

        bool checkFinish = false;

        //時間を止める
        SingletonMonoBehaviour<TimeController>.Instance.FadeTimer(1f, 0f, 0.2f);
        myLight.UpdateIntensity(1f, 0f, 0.2f);

        while (true)
        {
            //タッチ中はWait
            if (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary)
                yield return null;

            else
                break;

            // Read after yielding a frame; Ended or None ends the wait.
            touchInfo = TapUtility.GetTouchInfo();

            if (touchInfo == TouchInfo.Ended || touchInfo == TouchInfo.None)
            {
                checkFinish = true;
                break;
            }
        }

        //タイムスケールを元に戻す
        SingletonMonoBehaviour<TimeController>.Instance.UpdateTimeScale(1f);
        myLight.UpdateIntensity(1f, 0.2f);

        //道を崩す
        myRoad.OnRelease();

        //タイマーが動き続ける用Wait
        yield return new WaitForSeconds(0.1f);

        //終了
        spot.Hide();
    }
}

/*
 * Estimates beats per minute by counting Increase calls between StartMeasure and EndMeasure, then
 * logging that count scaled to one minute along with the elapsed time.
 */
using UnityEngine;

namespace Dralavel
{
    public class BpmChecker : SingletonMonoBehaviour<BpmChecker>
    {
        int count;
        float startTime;

        private void Init()
        {
            count = 0;
        }

        public void Increase()
        {
            count++;
        }

        public void StartMeasure()
        {
            Init();
            startTime = Time.time;
        }

        public void EndMeasure()
        {
            float measureTime = Time.time - startTime;
            // Scales the count to a one-minute window; for example, 8 beats over 4 seconds gives a
            // unit of 15 and logs 120.
            float unit = 60.0f / measureTime;
            Debug.Log("bpm: " + count * unit + " time: " + measureTime);
        }
    }
}

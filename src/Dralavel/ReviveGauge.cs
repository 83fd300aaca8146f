/*
 * Sets its image fill directly to nowValue over maxValue, e.g. 3 of 4 gives 0.75; InitFillAmount
 * fills it completely.
 */
using UnityEngine;

namespace Dralavel
{
    public class ReviveGauge : ImageParts
    {
        public void InitFillAmount()
        {
            image.fillAmount = 1;
        }
        public void UpdateFillAmount(float maxValue, float nowValue)
        {
            float ratio = nowValue / maxValue;
            image.fillAmount = ratio;
        }
    }
}

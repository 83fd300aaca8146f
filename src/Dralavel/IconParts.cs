/*
 * Tappable icon whose click, through the virtual OnClick that subclasses can extend, triggers a
 * light vibration from the DralavelVibration singleton when vibrateOnTap is set.
 */
using HyperCasual;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;

namespace Dralavel
{
    public class IconParts : ImageParts, IPointerClickHandler
    {
        [SerializeField] bool vibrateOnTap = true;

        public void OnPointerClick(PointerEventData data)
        {
            OnClick();
        }

        protected virtual void OnClick()
        {
            if (vibrateOnTap == true)
            {
                SingletonMonoBehaviour<DralavelVibration>.Instance.LightVibrate();
            }
        }
    }
}

/*
 * Button that leads to the skin shop and shows how many skins are unlocked. Its CanActivate check
 * requires a CurrentLevel above 0, and on activation it refreshes its "unlocked / total" label
 * from the garage panel. On click it switches to the shop panel and asks ShopManager to show newly
 * unlocked items. Because the inherited ButtonParts pointer handler still runs, this happens after
 * the press animation.
 */
using System.Collections;
using HyperCasual;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.EventSystems;

namespace Dralavel.Skin
{
    public class SkinButton : ButtonParts, IPointerClickHandler
    {
        [SerializeField] private BaseTextParts rateText;
        [SerializeField] private GameObject notificationMark;
        [SerializeField] private GaragePanel garagePanel;
        [SerializeField] KagayakiEffect kagayakiEffect;
        [SerializeField] UnlockRandomButton unlockRandomButton;

        private float unlockRate;
        private Coroutine appealCor;

        public float UnclokRate => unlockRate;

        protected override bool CanActivate()
        {
            return 0 < SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel;
        }

        protected override void OnActivate()
        {
            base.OnActivate();
            Refresh();
        }



        public void Refresh()
        {
            var totalUnlockedAmount = garagePanel.GetTotalUnlockedAmount();
            var totalItemAmount = garagePanel.GetTotalItemAmount();

            // With nothing unlocked the rate is 0 without any division; otherwise, e.g., 3 of 12
            // gives 0.25 and the label reads "3 / 12".
            if (totalUnlockedAmount == 0)
            {
                unlockRate = 0;
            }
            else
            {
                unlockRate = Mathf.Clamp01((float)totalUnlockedAmount / totalItemAmount);
            }

            rateText.UpdateText(totalUnlockedAmount + " / " + totalItemAmount);
        }

        protected override void OnClick()
        {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.SwitchEvent(PanelType.Shop);
            SingletonMonoBehaviour<ShopManager>.Instance.ShowNewUnlockedItem();
        }

        void Stop()
        {
            if (appealCor != null)
            {
                StopCoroutine(appealCor);
            }
        }

        /// <summary>
        /// Waits one second, then while the button stays active pulses its scale to 1.15 over 0.55
        /// seconds and shows a glow effect every 3.5 seconds.
        /// </summary>
        IEnumerator Appeal()
        {
            yield return new WaitForSeconds(1f);
            while(IsActive)
            {
                ChangeScale(Vector3.one, Vector3.one * 1.15f, 0.55f);
                kagayakiEffect.ShowKagayaki(new Vector2(400, 120), 1f, 1.1f);
                yield return new WaitForSeconds(3.5f);
            }
        }
    }
}

/*
 * Opens and closes a settings window from an icon. Each click flips isShown and calls the
 * overridden Show or Hide, which act on the window and not on the icon itself. The icon rotates to
 * 90 degrees or back to 0 while the window pops in or shrinks away, and the window is hidden only
 * once its closing scale animation completes.
 */
using HyperCasual;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{

    public class SettingIcon : ImageParts
    {
        [SerializeField] Transform iconListParent;
        [SerializeField] Transform languageParent;
        [SerializeField] ImageParts window;

        bool isShown;
        List<ButtonParts> iconList = new List<ButtonParts>();
        List<ButtonParts> languageList = new List<ButtonParts>();

        protected override void Awake()
        {
            base.Awake();
            isShown = false;

            iconList = iconListParent.GetComponentsInChildren<ButtonParts>().ToList();
            languageList = languageParent.GetComponentsInChildren<ButtonParts>().ToList();
        }

        protected override void OnActivate()
        {
            base.OnActivate();

        }

        public void OnClick()
        {
            ChangeMode();
        }

        private void ChangeMode()
        {
            isShown = !isShown;

            if (isShown == true)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        public override void Show()
        {
            Rotate(rotationCurve, 90, 0.25f);

            window.Show();
            window.Activate();
            // The window overshoots to scale 1.1 over 0.25 seconds, then the callback settles it
            // to 1 over 0.1 seconds.
            window.ChangeScale(Vector3.zero, Vector3.one * 1.1f, 0.25f, () =>
            {
                window.ChangeScale(Vector3.one * 1.1f, Vector3.one, 0.1f);
            });
            window.UpdateRaycastTarget(true);
        }

        public override void Hide()
        {
            Rotate(rotationCurve, 0, 0.25f);

            // Closing mirrors opening: the window grows to 1.1 in 0.1 seconds, shrinks to 0 in 0.2
            // seconds, and only then is hidden.
            window.ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.1f, () =>
            {
                window.ChangeScale(Vector3.one * 1.1f, Vector3.zero, 0.2f, () =>
                {
                    window.Hide();
                });
            });
        }
    }
}

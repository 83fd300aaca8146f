/*
 * Panel that shows the first Dialog among its children each time it is activated; the dialog is
 * looked up once in Awake.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class NewSkinNotifyPanel : Panel
    {
        Dialog dialog;

        protected override void Awake()
        {
            base.Awake();
            dialog = GetComponentInChildren<Dialog>();
        }

        public override void Activate()
        {
            base.Activate();
            dialog.Show();
        }
    }
}

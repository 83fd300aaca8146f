/*
 * Opening the shop hides the tap-and-hold tutorial and shows the garage, setting IsActive directly
 * instead of calling base.Activate. Closing reverses both and then runs the base deactivation.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class ShopPanel : Panel
    {
        [SerializeField]
        TapAndHoldOperationViewer tutorial;
        [SerializeField]
        Garage garage;

        public override void Activate()
        {
            tutorial.Deactivate();
            garage.Show();
            IsActive = true;
        }

        public override void Deactivate()
        {
            tutorial.Activate();
            garage.Hide();
            base.Deactivate();
        }
    }
}

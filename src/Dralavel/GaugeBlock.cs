/*
 * One labelled segment of the level gauge: it finds its TextParts child in Awake and passes color
 * and text changes to its fill image, its shadow image and that text.
 */
using UnityEngine;

namespace Dralavel
{
    public class GaugeBlock : uGUIParts
    {
        [SerializeField] ImageParts blockImage;
        [SerializeField] ImageParts shadowImage;

        TextParts blockText;

        protected override void Awake()
        {
            base.Awake();
            // UpdateText and ChangeTextColor rely on this lookup having found a TextParts.
            blockText = GetComponentInChildren<TextParts>();
        }

        public void UpdateText(string str)
        {
            blockText.UpdateText(str);
        }

        public override void ChangeColor(Color color)
        {
            blockImage.ChangeColor(color);
        }

        public void ChangeTextColor(Color color)
        {
            blockText.ChangeTextColor(color);
        }

        public void ChangeShadowColor(Color color)
        {
            shadowImage.ChangeColor(color);
        }
    }
}

/*
 * A map object whose Show and Hide toggle its SpriteRenderer, with a call to swap the sprite.
 */
using UnityEngine;

namespace Dralavel
{
    [RequireComponent(typeof(SpriteRenderer))]
    public class SpriteMapObject : MapObject
    {
        protected SpriteRenderer spriteRenderer;

        public SpriteRenderer MySprite => spriteRenderer;

        protected override void Awake()
        {
            // Fetched before base.Awake, because hideOnAwake makes base.Awake call this class's
            // Hide, which needs the renderer.
            spriteRenderer = GetComponent<SpriteRenderer>();
            base.Awake();
        }

        public override void Show()
        {
            spriteRenderer.enabled = true;
        }

        public override void Hide()
        {
            spriteRenderer.enabled = false;
        }

        public void UpdateState(bool isShow)
        {
            if (isShow)
            {
                Show();
            }
            else
            {
                Hide();
            }
        }

        public void ChangeSprite(Sprite newSprite)
        {
            spriteRenderer.sprite = newSprite;
        }
    }
}

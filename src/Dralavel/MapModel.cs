/*
 * The visual and collision part of a map object. Awake caches every child renderer, the first
 * child collider and the MapObject on its parent, and Show/Hide switch the renderers and the
 * collider together.
 */
using UnityEngine;

namespace Dralavel
{
    public class MapModel : MonoBehaviour
    {
        public Renderer[] MyRendererList { get; protected set; }
        public Collider MyCollider { get; protected set; }
        public MapObject MapObj { get; private set; }

        /// <summary>
        /// A serialized size returned by ModelSize; it is not read from the renderer or collider
        /// bounds.
        /// </summary>
        [SerializeField] Vector3 size;

        public Vector3 ModelSize
        {
            get => size;
            set => size = value;
        }

        MaterialPropertyBlock block;

        void Awake()
        {
            MyRendererList = GetComponentsInChildren<Renderer>();
            MyCollider = GetComponentInChildren<Collider>();
            MapObj = transform.parent.GetComponent<MapObject>();
        }

        void UpdateState(bool isShow)
        {
            foreach (var rend in MyRendererList)
            {
                rend.enabled = isShow;
            }

            if (MyCollider != null)
            {
                MyCollider.enabled = isShow;
            }
        }

        public void Hide()
        {
            UpdateState(false);
        }

        public virtual void Show()
        {
            UpdateState(true);
        }
        
        public void UpdateScale(Vector3 idealScale)
        {
            transform.localScale = idealScale;
        }
        
        /// <summary>
        /// Touches only the collider; the renderers keep their current state.
        /// </summary>
        public virtual void UpdateCollisionEnable(bool isActive)
        {
            if (MyCollider != null)
            {
                MyCollider.enabled = isActive;
            }
        }

        public void UpdateMaterialTexture(Texture newTex)
        {
            // One property block is created on first use and reused. Setting _MainTex through it
            // changes this renderer's texture without touching the shared material, and only the
            // first cached renderer receives it.
            if (block == null)
            {
                block = new MaterialPropertyBlock();
            }

            block.SetTexture("_MainTex", newTex);
            MyRendererList[0].SetPropertyBlock(block);
        }
    }
}

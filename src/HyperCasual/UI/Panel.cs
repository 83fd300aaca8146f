/*
 * Invisible Graphic: it builds an empty mesh and ignores dirty calls, yet keeps a rect for UI
 * raycasts.
 */
using UnityEngine.UI;

namespace HyperCasual.UI
{
    public class Panel : Graphic
    {
        public override void SetMaterialDirty() { }
        public override void SetVerticesDirty() { }
        protected override void OnPopulateMesh(VertexHelper vh)
        {
            vh.Clear();
        }
    }
}

using UnityEngine;

namespace HyperCasual
{
    public static class ScreenUtility
    {
        public enum ScreenFormat
        {
            Portrait,
            Square,
            Landscape,
        }

        /// <summary>
        /// Square from 3:4 to 4:3 (width to height), portrait when narrower, landscape when wider.
        /// </summary>
        public static ScreenFormat GetScreenFormat()
        {
            float aspect = (float)Screen.width / Screen.height;
            if (aspect < 3f / 4f)
            {
                return ScreenFormat.Portrait;
            }
            return aspect > 4f / 3f ? ScreenFormat.Landscape : ScreenFormat.Square;
        }
    }
}

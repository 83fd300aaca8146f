/*
 * Defines a ScriptableObject asset that holds a list of color sets. Each set carries a background
 * gradient, fog, tree and grass colors, and three road textures, and other code reads them through
 * getters or public fields.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    [CreateAssetMenu(menuName = "Dralavel/Create ColorSchema", fileName = "ColorSchema")]
    public class ColorSchema : ScriptableObject
    {
        /// <summary>
        /// The header labels the ColorInfo fields in the same order they are declared below:
        /// gradient, three colors, then three textures.
        /// </summary>
        [Header("背景 | fog色 | 木色 | 草色 | 自分道texture | 敵道texture | 合流線texture")]
        [OneLine.OneLine]
        public List<ColorInfo> colorList;

        /// <summary>
        /// ColorManager.Init uses this count to wrap its index into the list.
        /// </summary>
        public int MaxSchemaCount { get { return colorList.Count; } }
    }

    [System.Serializable]
    public class ColorInfo
    {
        [SerializeField]
        private Gradient background;
        [SerializeField]
        private Color fogColor;
        [SerializeField]
        private Color treeColor;
        [SerializeField]
        private Color grassColor;

        /// <summary>
        /// The three textures are public fields, while the colors stay private behind read-only
        /// properties.
        /// </summary>
        [SerializeField]
        public Texture myRoadTexture;
        [SerializeField]
        public Texture roadTexture;
        [SerializeField]
        public Texture dotRoadTexture;

        public Gradient Background { get { return background; } }
        public Color FogColor { get { return fogColor; } }
        public Color TreeColor { get { return treeColor; } }
        public Color GrassColor { get { return grassColor; } }
    }
}

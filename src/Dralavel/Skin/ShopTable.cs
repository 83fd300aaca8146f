/*
 * Asset, creatable from the Dralavel menu, holding a shop type and its SkinInfo list, which Shop
 * reads for spawning items, colors, skin objects and thumbnails.
 */
using System.Collections.Generic;
using UnityEngine;
using OneLine;

namespace Dralavel.Skin
{
    [CreateAssetMenu(menuName="Dralavel/Create ShopTable", fileName="ShopTable")]
    public class ShopTable : ScriptableObject
    {
        [SerializeField]
        public ShopType shopType;
        [SerializeField, OneLine]
        public List<SkinInfo> skinList;
    }
}

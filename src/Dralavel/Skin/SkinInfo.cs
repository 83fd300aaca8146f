/*
 * Serializable record of one skin's settings from the inspector, read by SkinItem when it builds a
 * shop cell. Its price and optional achievement together decide the item type, which SkinItem uses
 * to choose between showing a coin price and showing an achievement progress gauge.
 */
using UnityEngine;
using HyperCasual.User;

namespace Dralavel.Skin
{
    [System.Serializable]
    public class SkinInfo
    {
        [SerializeField] private int order;
        [SerializeField] private int price;
        [SerializeField] private string uniqueKey;
        [SerializeField] private GameObject mySkin;
        [SerializeField] private Sprite thumbnail;
        [SerializeField] private Color myColor;
        [SerializeField] private Achievement achievement;
        [SerializeField] private bool isHide;
        /// <summary>
        /// Parameterless defaults: free, white, visible, no achievement, and the key "Skin", so all
        /// entries left at these defaults share that key.
        /// </summary>
        public SkinInfo()
        {
            order = 0;
            price = 0;
            mySkin = null;
            thumbnail = null;
            uniqueKey = "Skin";
            myColor = Color.white;
            isHide = false;
            achievement = null;
        }

        /// <summary>
        /// Same defaults as above, but with the given order and key.
        /// </summary>
        public SkinInfo(int _order, string _uniqueKey)
        {
            order = _order;
            price = 0;
            mySkin = null;
            thumbnail = null;
            uniqueKey = _uniqueKey;
            myColor = Color.white;
            isHide = false;
            achievement = null;
        }

        /// <summary>
        /// SkinItem combines this key with the shop type to form its saved unlock key, so renaming
        /// it leaves any earlier saved unlock state unread.
        /// </summary>
        public string UniqueKey
        {
            get { return uniqueKey; }
            set { uniqueKey = value; }
        }
        public int Order
        {
            get { return order; }
            set { order = value; }
        }
        public int Price
        {
            get { return price; }
            set { price = value; }
        }

        public GameObject MySkin
        {
            get { return mySkin; }
            set { mySkin = value; }
        }

        public Sprite Thumbnail
        {
            get { return thumbnail; }
            set { thumbnail = value; }
        }

        public Color MyColor
        {
            get { return myColor; }
            set { myColor = value; }
        }

        /// <summary>
        /// When this is set, SkinItem deactivates its cell and skips the rest of its setup.
        /// </summary>
        public bool IsHide
        {

            get
            {
                return isHide;
            }
            set
            {
                isHide = value;
            }

        }

        public Achievement MyAchievement
        {
            get { return achievement; }
            set { achievement = value; }
        }

        /// <summary>
        /// Any assigned achievement makes this an achievement skin, whatever its price. With none
        /// it is a coin skin when it has a price, else a normal one.
        /// </summary>
        public SkinItemType MyItemType => MyAchievement != null ? SkinItemType.Achievement : 0 < price ? SkinItemType.Coin : SkinItemType.Normal;

        /// <summary>
        /// Same test as the achievement branch of MyItemType.
        /// </summary>
        public bool HasAchievement => achievement != null;
    }

}

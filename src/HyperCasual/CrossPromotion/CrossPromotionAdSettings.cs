/*
 * Asset type, creatable from the HyperCasual menu, that holds a list of promoted apps. Each entry
 * has a title, an app identifier, a video clip, and separate click and impression links for iOS
 * and Android.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Video;

namespace HyperCasual.CrossPromotion
{
    [CreateAssetMenu(menuName = "HyperCasual/Create CrossPromotionAdSettings")]
    public class CrossPromotionAdSettings : ScriptableObject
    {
        public List<CrossPromotionAdSetting> settings = new List<CrossPromotionAdSetting>();
    }

    [Serializable]
    public class CrossPromotionAdSetting
    {
        public string AppTitleText;
        public string AppIdentifier;
        public VideoClip VideoClip;
        public string IOSClickLink;
        public string IOSImpressionLink;
        public string AndroidClickLink;
        public string AndroidImpressionLink;
    }
}

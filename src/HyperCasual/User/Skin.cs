using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// A skin that its achievement unlocks; one with no achievement is always available.
    /// </summary>
    [Serializable]
    public class Skin
    {
        [SerializeField]
        private string id;
        [SerializeField]
        private Sprite thumbnail;
        [SerializeField]
        private AchievementBase achievement;

        public string Id
        {
            get { return id; }
        }

        public Sprite Thumbnail
        {
            get { return thumbnail; }
        }

        public AchievementBase Achievement
        {
            get { return achievement; }
        }

        public bool IsSelected
        {
            get { return SettingsObject<SkinManager>.Instance.IsSelected(this); }
        }

        public bool IsAvailable()
        {
            return SettingsObject<AchievementManager>.Instance.IsUnlocked(achievement);
        }

        /// <summary>
        /// Unlocked by its achievement and never selected yet.
        /// </summary>
        public bool IsNew()
        {
            return achievement != null && IsAvailable() && !SettingsObject<SkinManager>.Instance.WasSelected(this);
        }

        public string GetAchievementText()
        {
            return achievement == null ? string.Empty : achievement.GetDescription();
        }
    }

    /// <summary>
    /// The skins for one part, e.g. the body; one skin of a group is selected at a time.
    /// </summary>
    [Serializable]
    public class SkinGroup
    {
        [SerializeField]
        private string part;
        [SerializeField]
        private List<Skin> skins = new List<Skin>();

        public string Part
        {
            get { return part; }
        }

        public List<Skin> Skins
        {
            get { return skins; }
        }

        public float GetAvailableRatio()
        {
            return skins.Count == 0 ? 0f : (float)skins.Count(s => s.IsAvailable()) / skins.Count;
        }

        public string GetAvailableRatioText()
        {
            return string.Format("{0}/{1}", skins.Count(s => s.IsAvailable()), skins.Count);
        }
    }
}

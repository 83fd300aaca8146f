/*
 * Init loads SkinData once, and it must run before SelectSkin, IsSelected or WasSelected, since
 * they all read data. Selections are kept in one flat id list covering every group. SelectSkin
 * removes the ids belonging to the chosen skin's group before adding the new one, so each group
 * ends with one id. everSelectedIds only grows and feeds Skin.IsNew.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using HyperCasual.Analytics;
using UnityEngine;

namespace HyperCasual.User
{
    /// <summary>
    /// The skin groups and which skin of each is selected, saved by skin id. A group with no saved
    /// choice has its first skin selected.
    /// </summary>
    public class SkinManager : SettingsObject<SkinManager>, IInitializable
    {
        [SerializeField]
        private List<SkinGroup> skinGroups = new List<SkinGroup>();

        [Serializable]
        private class SkinData
        {
            public List<string> selectedIds = new List<string>();
            public List<string> everSelectedIds = new List<string>();
        }

        private const string SkinDataKey = "SkinDataKey";

        [NonSerialized]
        private SkinData data;

        public void Init()
        {
            if (IsInitialized)
            {
                return;
            }
            IsInitialized = true;

            // A missing key gives null, so a first run starts with empty lists and every group on
            // its first skin.
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<SkinData>(SkinDataKey) ?? new SkinData();
        }

        public List<SkinGroup> GetSkinGroups()
        {
            return skinGroups;
        }

        /// <summary>
        /// Replaces the selection of the skin's group.
        /// </summary>
        public void SelectSkin(Skin skin)
        {
            SkinGroup group = GetGroup(skin);
            // Clearing only this group's ids leaves other groups' choices untouched.
            data.selectedIds.RemoveAll(id => group.Skins.Any(s => s.Id == id));
            data.selectedIds.Add(skin.Id);
            if (!data.everSelectedIds.Contains(skin.Id))
            {
                data.everSelectedIds.Add(skin.Id);
            }
            // Saved on every selection, before the analytics event is sent.
            IOUtility.PlayerPrefs.SaveEncryptedObject(SkinDataKey, data);

            AnalyticsManager.Instance.SendEvent(DefaultEventKeys.ChangeSkinKey, skin.Id);
        }

        internal bool IsSelected(Skin skin)
        {
            SkinGroup group = GetGroup(skin);
            // The group's skins are checked in list order against the saved ids. An empty group
            // with no match has no Skins[0], so this throws.
            Skin selected = group.Skins.FirstOrDefault(s => data.selectedIds.Contains(s.Id)) ?? group.Skins[0];
            return selected == skin;
        }

        internal bool WasSelected(Skin skin)
        {
            return data.everSelectedIds.Contains(skin.Id);
        }

        private SkinGroup GetGroup(Skin skin)
        {
            // First throws when the skin is in no group; a skin listed in several groups uses the
            // first one.
            return skinGroups.First(g => g.Skins.Contains(skin));
        }
    }
}

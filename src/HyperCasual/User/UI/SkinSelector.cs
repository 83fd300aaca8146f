/*
 * Drives the skin selection screen. Show activates it, then builds a row of group tabs and the
 * skin grid for the first group from SkinManager. Tabs and skins call back into this singleton,
 * which rebuilds the grid when another group is picked, selects available skins, and opens the
 * dialog for locked skins or on a long press. currentSkinGroup records which group the grid shows,
 * so picking the same group again keeps the existing items; Init and DestroyItems reset it to
 * force a rebuild.
 */
using Dralavel;
using HyperCasual.RemoteConfig;
using HyperCasual.UI;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.User.UI
{
    public class SkinSelector : SingletonMonoBehaviour<SkinSelector>
    {
        [Header("Skin Groups")]
        [SerializeField]
        private RectTransform skinGroupsContent = null;

        [SerializeField]
        private GameObject skinGroupItemprefab = null;

        [Header("Skins")]
        [SerializeField]
        private RectTransform skinsContent = null;

        [SerializeField]
        private GameObject skinItemPrefab = null;

        [SerializeField]
        private ScrollRect scroll = null;

        [SerializeField]
        private Gauge skinsGauge = null;

        [Header("Dialog")]
        [SerializeField]
        private SkinSelectorDialog dialog = null;

        [SerializeField]
        private Text achievementText = null;

        private List<SkinGroup> skinGroups;

        private SkinGroup currentSkinGroup;

        private List<SkinGroupItem> skinGroupItems;

        private List<SkinItem> skinItems;

        /// <summary>
        /// Tab colors, read by SkinGroupItem.SetSelected.
        /// </summary>
        [SerializeField]
        private Color selectedColor = Color.green;

        [SerializeField]
        private Color unselectedColor = Color.white;

        /// <summary>
        /// Thumbnail colors, read by SkinItem.Refresh, which also blends them for the pressed
        /// state.
        /// </summary>
        [SerializeField]
        private Color availableColor = Color.white;

        [SerializeField]
        private Color unavailableColor = Color.black;

        /// <summary>
        /// The drag threshold below is passed to InputUtility.CreateEventSystem in AwakeValidly.
        /// </summary>
        [Header("Event System")]
        [SerializeField]
        private int dragThreshold = 15;

        public Color SelectedColor
        {
            get { return selectedColor; }
        }

        public Color UnselectedColor
        {
            get { return unselectedColor; }
        }

        public Color AvailableColor
        {
            get { return availableColor; }
        }

        public Color UnavailableColor
        {
            get { return unavailableColor; }
        }

        protected override void AwakeValidly()
        {
            InputUtility.CreateEventSystem(dragThreshold);
        }

        /// <summary>
        /// Init runs after activation on every Show, so the lists are rebuilt each time the screen
        /// opens.
        /// </summary>
        public virtual void Show()
        {
            gameObject.SetActive(true);

            Init();
        }

        public virtual void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Init()
        {
            if (dialog)
            {
                dialog.Hide();
            }

            // An empty list returns early and leaves any items from an earlier Show in place.
            skinGroups = SettingsObject<SkinManager>.Instance.GetSkinGroups();

            if (skinGroups.Count == 0)
            {
                return;
            }

            // Cleared so CreateSkinItems does not skip the first group when that group was also
            // the last one shown.
            currentSkinGroup = null;

            CreateSkinGroupItems();
            CreateSkinItems(skinGroups[0]);
        }

        public void DestroyItems()
        {
            currentSkinGroup = null;

            DestroyAllChildren(skinGroupsContent);
            DestroyAllChildren(skinsContent);
        }

        /// <summary>
        /// Rebuilds the tabs from scratch, one prefab instance per group in list order. SetParent
        /// with false keeps the prefab's local layout instead of its world position.
        /// </summary>
        private void CreateSkinGroupItems()
        {
            DestroyAllChildren(skinGroupsContent);

            skinGroupItems = new List<SkinGroupItem>();

            foreach (SkinGroup group in skinGroups)
            {
                GameObject item = Instantiate(skinGroupItemprefab);
                SkinGroupItem itemScript = item.GetComponent<SkinGroupItem>();
                itemScript.SetSkinGroup(group);
                itemScript.transform.SetParent(skinGroupsContent, false);
                skinGroupItems.Add(itemScript);
            }
        }

        private void CreateSkinItems(SkinGroup group)
        {
            // Picking the group already shown does nothing, so tab clicks do not rebuild the same
            // grid.
            if (currentSkinGroup == group)
            {
                return;
            }

            currentSkinGroup = group;

            // Only the tab whose group is now current gets the selected color.
            foreach (SkinGroupItem item in skinGroupItems)
            {
                item.SetSelected(item.SkinGroup == currentSkinGroup);
            }

            DestroyAllChildren(skinsContent);

            skinItems = new List<SkinItem>();

            Skin scrollTarget = null;

            foreach (Skin skin in group.Skins)
            {
                GameObject item = Instantiate(skinItemPrefab);
                SkinItem itemScript = item.GetComponent<SkinItem>();
                itemScript.SetSkin(skin);
                itemScript.transform.SetParent(skinsContent, false);
                skinItems.Add(itemScript);

                // If several skins report IsSelected, the last one becomes the scroll target.
                if (skin.IsSelected)
                {
                    scrollTarget = skin;
                }
            }

            // Needs more than one skin, since the ratio divides by Count - 1. For example, the
            // selected skin at index 2 of 5 gives 2/4 = 0.5.
            if (scroll != null && scrollTarget != null && group.Skins.Count > 1)
            {
                int scrollTargetIndex = group.Skins.IndexOf(scrollTarget);
                float ratio = ((float)scrollTargetIndex) / (group.Skins.Count - 1);

                Vector2 position;
                if (scroll.horizontal)
                {
                    position = new Vector2(ratio, 0f);
                }
                else
                {
                    // The first skin is at the top, where the vertical normalizedPosition is 1.
                    position = new Vector2(0f, 1f - ratio);
                }

                scroll.normalizedPosition = position;
            }

            // The gauge shows the group's share of available skins as both a fill and a text
            // label.
            if (skinsGauge != null)
            {
                skinsGauge.SetRatio(group.GetAvailableRatio());
                skinsGauge.SetLabel(group.GetAvailableRatioText());
            }
        }

        /// <summary>
        /// Unity's Destroy takes effect at the end of the frame, so the child count does not shrink
        /// during the loop, which walks from the last child back to index 0.
        /// </summary>
        private void DestroyAllChildren(Transform parent)
        {
            int childCount = parent.childCount;
            for (int i = childCount - 1; i >= 0; i--)
            {
                Transform child = parent.GetChild(i);
                Destroy(child.gameObject);
            }
        }

        public void OnClickReturnButton()
        {
            Hide();
        }

        public void OnClickSkinGroup(SkinGroup group)
        {
            CreateSkinItems(group);
        }

        /// <summary>
        /// An available skin becomes the selection, and every item in the grid is redrawn so the
        /// selected mark moves. A locked skin opens the dialog if there is one. The achievement
        /// text updates in both cases.
        /// </summary>
        public void OnClickSkin(Skin skin)
        {
            if (skin.IsAvailable())
            {
                SettingsObject<SkinManager>.Instance.SelectSkin(skin);

                foreach (SkinItem item in skinItems)
                {
                    item.Refresh();
                }
            }
            else if (dialog)
            {
                dialog.Show(skin);
            }

            if (achievementText)
            {
                achievementText.text = skin.GetAchievementText();
            }
        }

        /// <summary>
        /// A long press opens the dialog for any skin, available or not.
        /// </summary>
        public void OnLongPressSkin(Skin skin)
        {
            if (dialog)
            {
                dialog.Show(skin);
            }
        }
    }
}

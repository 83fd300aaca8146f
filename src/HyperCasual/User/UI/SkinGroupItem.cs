/*
 * One tab in the skin selector for a SkinGroup. It shows the group's Part as its label, takes its
 * highlight colors from the SkinSelector singleton and forwards clicks there. SetSkinGroup has to
 * run before a click, or the selector receives a null group.
 */
using Dralavel;
using HyperCasual.User;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.User.UI
{
    public class SkinGroupItem : MonoBehaviour
    {
        [SerializeField]
        private Button button = null;

        [SerializeField]
        private Text label = null;

        [System.NonSerialized]
        private SkinGroup group;

        public SkinGroup SkinGroup
        {
            get { return group; }
        }

        public void SetSkinGroup(SkinGroup group)
        {
            this.group = group;

            label.text = group.Part;
        }

        public void SetSelected(bool selected)
        {
            button.image.color = selected
                ? SingletonMonoBehaviour<SkinSelector>.Instance.SelectedColor
                : SingletonMonoBehaviour<SkinSelector>.Instance.UnselectedColor;
        }

        public void OnClickButton()
        {
            SingletonMonoBehaviour<SkinSelector>.Instance.OnClickSkinGroup(group);
        }
    }
}

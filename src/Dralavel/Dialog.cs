/*
 * Base dialog that shows or hides all of its uGUIParts children together, and can set a message
 * text first after turning " ¥n " separators into line breaks.
 */
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class Dialog : MonoBehaviour
    {
        [SerializeField]
        protected TextParts messageText;

        private List<uGUIParts> partsList;
        private bool isShow;

        protected virtual void Awake()
        {
            // Passing true also collects inactive children, so parts that start hidden can still
            // be shown later.
            partsList = GetComponentsInChildren<uGUIParts>(true).ToList();
        }

        protected virtual void Start()
        {
            // Skips hiding when Show was already called before Start, so a dialog opened early
            // stays visible.
            if (!isShow) { Hide(); }
        }

        public virtual void Show()
        {
            isShow = true;
            foreach (var parts in partsList)
            {
                parts.Show();
            }
        }

        virtual public void Show(string message)
        {
            string align = AlignMessage(message);
            messageText.UpdateText(align);
            Show();
        }

        public void Hide()
        {
            foreach (var parts in partsList)
            {
                parts.Hide();
            }
        }

        /// <summary>
        /// Splits on the spaced " ¥n " token and joins the pieces with newlines, so "Well done ¥n
        /// Next" becomes "Well done\nNext". Input without the token is returned unchanged.
        /// </summary>
        protected string AlignMessage(string targetStr)
        {
            string[] split = { " ¥n " };
            string[] sArray = targetStr.Split(split, System.StringSplitOptions.None);
            if (sArray.Length == 1) { return targetStr; }

            string content = string.Empty;
            for (int i = 0; i < sArray.Length; i++)
            {
                content += sArray[i];
                if (i + 1 < sArray.Length)
                {
                    content += "\n";
                }
            }
            return content;
        }
    }
}

using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    [RequireComponent(typeof(Button))]
    public class ButtonHelper : MonoBehaviour
    {
        // Disabled state is a bit hard to visually see so we set text to gray instead if button is disabled
        Button button;
        Text text;

        Color initialColor = new Color();
        public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);
        /// <summary>
        /// Starts true, so a button already disabled gets the gray text on its first Update.
        /// </summary>
        bool lastInteractable = true;

        void Start()
        {
            button = GetComponent<Button>();
            text = transform.GetComponentInChildren<Text>();
            // Captured once in Start and used to restore the text when the button becomes
            // interactable.
            initialColor = text.color;
        }

        // Update is called once per frame
        void Update()
        {
            // Colour is written only when interactability changes, so other colour changes to the
            // text persist until then.
            if (lastInteractable != button.interactable)
            {
                lastInteractable = button.interactable;
                text.color = lastInteractable ? initialColor : DisabledColor;
            }
        }
    }
}

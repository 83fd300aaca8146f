/*
 * MonoBehaviour that shows one promoted game at a time. Play asks the CrossPromotionAdManager
 * singleton for the next setting, fills in the title, rebinds the button to open the store link
 * for the current platform, and starts the clip on the UIVideoPlayer. When no setting is
 * available, the panel is hidden through its CanvasGroup. Show and Hide toggle alpha,
 * interactability and raycast blocking together. Play runs from Start when playOnStart is set.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

namespace HyperCasual.CrossPromotion
{
    public class CrossPromotionAdPlayer : MonoBehaviour
    {
        [SerializeField]
        private Button crossPromotionAdButton;

        [SerializeField]
        private UIVideoPlayer uiVideoPlayer;

        [SerializeField]
        private Text adTitle;

        [SerializeField]
        private CanvasGroup canvasGroup;

        [SerializeField]
        private bool playOnStart = true;

        private void Start() {
            if (playOnStart) {
                Play();
            }
        }

        /// <summary>
        /// Puts the next promoted game in the player: its title, its video and its store link on the button.
        /// </summary>
        public void Play()
        {
            var manager = SettingsObject<CrossPromotionAdManager>.Instance;
            var setting = manager.GetNextAvailableCrossPromotionAdSetting();
            if (setting == null) {
                Hide();
                return;
            }

            adTitle.text = setting.AppTitleText;
            // Listeners are cleared first, so repeated Play calls don't stack handlers that would
            // open several links per tap.
            crossPromotionAdButton.onClick.RemoveAllListeners();
            crossPromotionAdButton.onClick.AddListener(() => {
                // Any platform string other than "ios", the empty one included, opens the Android
                // link.
                Application.OpenURL(manager.PlatformString == "ios" ? setting.IOSClickLink : setting.AndroidClickLink);
            });
            uiVideoPlayer.Play(setting.VideoClip);
        }

        public void Show() {
            canvasGroup.alpha = 1f;
            canvasGroup.interactable = true;
            canvasGroup.blocksRaycasts = true;
        }

        public void Hide() {
            canvasGroup.alpha = 0f;
            canvasGroup.interactable = false;
            canvasGroup.blocksRaycasts = false;
        }

        /// <summary>
        /// Coroutine that sends a GET to the URI and logs either the network error or the response
        /// text.
        /// </summary>
        IEnumerator GetRequest(string uri)
        {
            UnityWebRequest uwr = UnityWebRequest.Get(uri);
            yield return uwr.SendWebRequest();

            if (uwr.isNetworkError)
            {
                Debug.Log("Error While Sending: " + uwr.error);
            }
            else
            {
                Debug.Log("Received: " + uwr.downloadHandler.text);
            }
        }
    }
}

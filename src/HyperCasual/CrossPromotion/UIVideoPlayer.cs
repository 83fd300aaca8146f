/*
 * Shows a VideoPlayer's output in a RawImage, with both components required on the same
 * GameObject. Each Play first stops any running coroutine and the player. It then prepares the
 * clip, checks every 0.1 seconds until preparation is done, assigns the video texture to the
 * image, starts playback and calls the optional onPlayStart callback.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Video;

namespace HyperCasual.CrossPromotion
{
    [RequireComponent(typeof(RawImage))]
    [RequireComponent(typeof(VideoPlayer))]
    public class UIVideoPlayer : MonoBehaviour
    {
        private RawImage image;

        private VideoPlayer videoPlayer;

        private Coroutine currentCoroutine;

        /// <summary>
        /// One cached wait object is reused by every preparation check instead of a new one each
        /// time.
        /// </summary>
        private WaitForSeconds waitTime = new WaitForSeconds(0.1f);

        private void Awake()
        {
            image = GetComponent<RawImage>();
            videoPlayer = GetComponent<VideoPlayer>();
        }

        private void Start()
        {
            image.color = Color.white;
        }

        public void Play()
        {
            // This overload sets no clip, so it plays whatever clip the VideoPlayer already holds.
            Stop();

            currentCoroutine = StartCoroutine(PlayVideo());
        }

        public void Play(VideoClip clip, System.Action onPlayStart = null)
        {
            Stop();
            videoPlayer.clip = clip;
            currentCoroutine = StartCoroutine(PlayVideo(onPlayStart));
        }

        public void Stop()
        {
            if (currentCoroutine != null)
            {
                StopCoroutine(currentCoroutine);
            }
            videoPlayer.Stop();
        }

        private IEnumerator PlayVideo(System.Action onPlayStart = null)
        {
            videoPlayer.Prepare();

            while (videoPlayer.isPrepared == false)
            {
                yield return waitTime;
            }

            // The texture is read only after preparation has finished.
            image.texture = videoPlayer.texture;
            videoPlayer.Play();

            if (onPlayStart != null) {
                onPlayStart();
            }

            while (videoPlayer.isPlaying)
            {
                yield return null;
            }
        }
    }
}

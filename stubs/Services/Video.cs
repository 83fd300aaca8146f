// Stand-in for Unity's video player (UnityEngine.Video): nothing is decoded; a player with a clip prepares at once, gets a
// texture to show, and plays until it is stopped.
namespace UnityEngine.Video
{
    public class VideoClip : Object
    {
    }

    public class VideoPlayer : Behaviour
    {
        public VideoClip clip { get; set; }
        public bool isPrepared { get; private set; }
        public bool isPlaying { get; private set; }
        public Texture texture { get; private set; }

        public void Prepare()
        {
            isPrepared = clip != null;
            if (isPrepared && texture == null)
                texture = new RenderTexture(256, 256, 0);
        }

        public void Play()
        {
            isPlaying = true;
            Debug.Log("[Video] Playing " + clip?.name);
        }

        public void Stop()
        {
            isPlaying = false;
            isPrepared = false;
        }
    }
}

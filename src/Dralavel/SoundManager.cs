/*
 * Pooled sound player. Each Play picks an AudioSource for the sound type, creating a new one up to
 * a per-type cap, then reusing an idle one, and finally stopping the source with the smallest
 * playback time and taking it over. A source may also follow a Transform through a TargetTracker.
 * The returned id is the source's index in soundList, which SetUpThreeDSound and Stop use to find
 * it later.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Dralavel
{
    public class SoundManager : SingletonMonoBehaviour<SoundManager>
    {
        /// <summary>
        /// Per-type caps on how many sources GetAudio creates before it starts reusing them.
        /// </summary>
        private int maxSEAudioCount = 12;
        private int maxBGMAudioCount = 5;

        public enum Space
        {
            TwoD,
            ThreeD
        }

        /// <summary>
        /// Wraps one AudioSource on its own GameObject; UniqueId is set to the index that
        /// CreateNewAudio gives it in soundList.
        /// </summary>
        private class Audio
        {
            private TargetTracker tracker;

            public Audio(SoundType _type, int id) 
            {
                Type = _type;
                UniqueId = id;

                // The new GameObject is named after the sound type; CreateNewAudio parents it
                // under the manager.
                MyAudio = new GameObject(Type.ToString()).AddComponent<AudioSource>();
                MyAudio.playOnAwake = false;
                switch(Type)
                {
                    case SoundType.SE: 
                        MyAudio.loop = false; 
                        break;
                }
                if(Type == SoundType.BGM)
                {
                    MyAudio.loop = true;
                }
            }

            public int UniqueId { get; private set; }
            public SoundType Type { get; private set; }
            public AudioSource MyAudio {  get; private set; }

            /// <summary>
            /// Reapplied on every SetUp, so a 3D source is reset to doppler 0, max distance 20 and
            /// linear rolloff each time, and SetUpThreeDSound must be called after Play to change
            /// these.
            /// </summary>
            public void InitSpace(Space space)
            {
                if(space == Space.TwoD)
                {
                    MyAudio.spatialBlend = 0f;
                }
                if(space == Space.ThreeD)
                {
                    MyAudio.spatialBlend = 1f;
                    MyAudio.dopplerLevel = 0f;
                    MyAudio.maxDistance = 20f;
                    MyAudio.rolloffMode = AudioRolloffMode.Linear;
                }
            }

            /// <summary>
            /// Doppler is clamped to 0–5 and spread to 0–360 degrees; maxDistance is taken
            /// unclamped.
            /// </summary>
            public void SetUpThreeDSound(float dopplerLevel, float spread, float maxDistance)
            {
                MyAudio.dopplerLevel = Mathf.Clamp(dopplerLevel, 0f, 5f);
                MyAudio.spread = Mathf.Clamp(spread, 0f, 360f);
                MyAudio.maxDistance = maxDistance;
                MyAudio.rolloffMode = AudioRolloffMode.Linear;
            }

            /// <summary>
            /// Adds the tracker only on first use and then reuses it; it snaps the source onto the
            /// target at once and follows position only, never direction.
            /// </summary>
            public void ResistTarget(Transform target)
            {
                if(tracker == null)
                {
                    tracker = MyAudio.gameObject.AddComponent<TargetTracker>();
                }
                tracker.UpdateTargetInTheMoment(target);
                tracker.UpdateIsSyncDirection(false);
                tracker.UpdateIsTrack(true);
                tracker.enabled = true;
            }

            /// <summary>
            /// Stops both the sound and any following, so a reused source is not pulled after its
            /// old target.
            /// </summary>
            public void Stop()
            {
                MyAudio.Stop();
                if(tracker == null) { return; }
                tracker.UpdateIsTrack(false);
                tracker.enabled = false;
            }
        }

        /// <summary>
        /// Semitone offsets of a major scale starting at 0; SetUp turns an index into pitch
        /// 2^(offset/12), so index 4 gives 7 semitones, about 1.498.
        /// </summary>
        private int[] musicalScaleList = {
            //ハ長調
            0, 2, 4, 5, 7, 9, 11,
        };

        /// <summary>
        /// Entries are only ever added, so an entry's position here always equals its UniqueId.
        /// </summary>
        private List<Audio> soundList = new List<Audio>();

        protected override void Awake()
        {
            base.Awake();

            SetParent(GameStructure.Type.Manager);
        }

        public int Play(SoundType type, AudioClip clip, Space space = Space.TwoD, int musicalScale = 0, float volume = 0.8f)
        {
            return Play(type, clip, null, space, musicalScale, volume);
        }

        //戻り値は再生に失敗した場合-1となる
        public int Play(SoundType type, AudioClip clip, Transform trackingTarget, Space space = Space.TwoD, int musicalScale = 0, float volume = 0.8f)
        {
            // SetUp returns null for a null clip or when sound is off in the config; the caller
            // then gets -1 and nothing plays.
            var target = SetUp(type, clip, trackingTarget, space, musicalScale);
            if(target == null)
            {
                return -1;
            }
            // The clip is also stored on the source in SetUp, so Stop can match it by clip name.
            // BGM plays that clip so that its loop holds; a one-shot ignores loop.
            if(type == SoundType.BGM)
            {
                target.MyAudio.volume = volume;
                target.MyAudio.Play();
            }
            else
            {
                target.MyAudio.PlayOneShot(clip, volume);
            }
            return target.UniqueId;
        }


        /// <summary>
        /// Only sources of this type that are playing a clip with this name are candidates. With id
        /// -1, the candidate with the largest playback time is stopped; otherwise only the
        /// candidate whose UniqueId matches, and nothing when none does.
        /// </summary>
        public void Stop(SoundType type, string clipName, int id = -1)
        {
            var targets = soundList.Where(n => n.Type == type && n.MyAudio.isPlaying && n.MyAudio.clip.name == clipName);
            if(targets.Count() <= 0){ return; }
            if(id == -1)
            {
                var latestOne = targets.OrderByDescending(n => n.MyAudio.time).First();
                latestOne.Stop();
                return;
            }
            var stopTarget = targets.FirstOrDefault(n => n.UniqueId == id);
            if(stopTarget != null)
            {
                stopTarget.Stop();
            }
        }

        private bool HasAudio(SoundType type)
        {
            return soundList.Any(n => n.Type == type);
        }

        /// <summary>
        /// The source is fully prepared here: clip, pitch, space and tracking. Without a tracking
        /// target it calls Stop, which halts whatever the reused source was playing and turns off
        /// its old tracking.
        /// </summary>
        private Audio SetUp(SoundType type, AudioClip clip, Transform trackingTarget, Space space = Space.TwoD, int musicalScale = 0)
        {
            if(clip == null)
            {
                return null;
            }
            if(!SingletonMonoBehaviour<Config>.Instance.CanPlaySound)
            {
                return null;
            }
            var audio = GetAudio(type);
            audio.MyAudio.clip = clip;
            // Out-of-range scale indices are clamped, so 9 becomes 6 (11 semitones) and -1 becomes
            // 0.
            musicalScale = Mathf.Clamp(musicalScale, 0, musicalScaleList.Length - 1);
            audio.MyAudio.pitch = Mathf.Pow(2, musicalScaleList[musicalScale] / 12f); 
            audio.InitSpace(space);

            if(trackingTarget != null)
            {
                audio.ResistTarget(trackingTarget);
            }
            else
            {
                audio.Stop();
            }

            return audio;
        }

        //３Dの音設定
        public bool SetUpThreeDSound(int audioId, float dopplerLevel, float spread, float maxDistance)
        {
            var audio = GetAudio(audioId);
            if(audio == null)
            { 
                return false; 
            }
            audio.SetUpThreeDSound(dopplerLevel, spread, maxDistance);
            return true;
        }


        /// <summary>
        /// Order of choice: create when none of this type exist, create while below the cap, reuse
        /// the first idle source, else stop the one with the smallest playback time and hand it
        /// back. For example, a 13th SE request while 12 are playing takes over one of the 12.
        /// </summary>
        private Audio GetAudio(SoundType type)
        {
            if(!HasAudio(type))
            {
                return CreateNewAudio(type);
            }
            var sounds = soundList.Where(n => n.Type == type);

            switch(type)
            {
                case SoundType.BGM: 
                    if(sounds.Count() < maxBGMAudioCount)
                    {
                        return CreateNewAudio(type);
                    }
                    break;
                case SoundType.SE: 
                    if(sounds.Count() < maxSEAudioCount)
                    {
                        return CreateNewAudio(type);
                    }
                    break;
            }

            var target = sounds.FirstOrDefault(n => !n.MyAudio.isPlaying);
            if(target != null)
            {
                return target;
            }
            var earliestOne = sounds.OrderBy(n => n.MyAudio.time).First();
            earliestOne.Stop();
            return earliestOne;
        }

        private Audio GetAudio(int uniqueId)
        {
            // Since ids are list indices, a bounds check is enough to find the entry; the UniqueId
            // match below confirms it.
            if(uniqueId < 0 || soundList.Count <= uniqueId)
            {
                return null;
            }
            var audio = soundList[uniqueId];
            if(audio.UniqueId == uniqueId)
            {
                return audio;
            }
            Debug.LogError("error. can't get audio. id:" + uniqueId);
            return null;
        }

        private Audio CreateNewAudio(SoundType type)
        {
            // The id is the count before the add, so ids run 0, 1, 2 and so on.
            var newAudio = new Audio(type, soundList.Count);
            newAudio.MyAudio.transform.SetParent(transform);
            soundList.Add(newAudio);
            return newAudio;
        }
    }
}

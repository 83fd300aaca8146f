/*
 * Component that moves its object toward a target Transform each frame while tracking is on. It
 * can follow the target's position directly or at a fixed offset, clamp the height, and turn
 * toward the target's facing. Callers such as the sound pool set the target, the mode and the
 * speed through the Update methods.
 */
using UnityEngine;

namespace Dralavel
{
    public class TargetTracker : MonoBehaviour
    {
//Syncだと位置合わせ的な感じ　DiffSyncだと一定の範囲を保つように追跡
        public enum TrackType
        {
            Sync,
            DiffSync,
        }

        public enum TrackMethod
        {
            Lerp,
            Slerp
        }

        protected Transform Target 
        {
            get { return target; }
            set { target = value; }
        }

        protected TrackType MyTrackType { get { return trackType; } }

        [SerializeField] protected bool playTracking;
        [SerializeField] private Transform target;
        [SerializeField] private TrackType trackType;
        [SerializeField] private TrackMethod trackMethod;
        /// <summary>
        /// In DiffSync this offset is added to the target's position; Awake sets it to the object's
        /// starting position, and UpdateBasePos can replace it.
        /// </summary>
        protected Vector3 basePos;
        [SerializeField] private bool hasLimitHeight;
        [SerializeField] private Vector2 heightRange;
        [SerializeField] private bool isSyncDirection = true;
        [SerializeField, Range(1, 20)] private int speed = 10;

        protected virtual void Awake()
        {
            basePos = transform.position;
        }

        protected virtual void Update()
        {
            if(playTracking)
            {
                SyncPos();
            }
        }

        public void UpdateBasePos(Vector3 pos)
        {
            basePos = pos;
        }


        /// <summary>
        /// target must be set before tracking starts, because it is read without a check. Each
        /// frame moves a fraction deltaTime·speed of the way, so at 60 fps with speed 10 that is
        /// about 0.17 per frame; Lerp and Slerp clamp that fraction to 1.
        /// </summary>
        protected void SyncPos()
        {
            var targetPos = target.transform.position;
            if(trackType == TrackType.DiffSync)
            {
                targetPos += basePos;
            }

            var newPos = Vector3.zero;
            if(trackMethod == TrackMethod.Lerp)
            {
                newPos = Vector3.Lerp(transform.position, targetPos, Time.deltaTime * speed);
            }
            if(trackMethod == TrackMethod.Slerp)
            {
                // Slerp treats both positions as vectors from the world origin, so the path curves
                // around the origin instead of running straight.
                newPos = Vector3.Slerp(transform.position, targetPos, Time.deltaTime * speed);
            }

            //例外
            if(hasLimitHeight)
            {
                // heightRange.x is the minimum and heightRange.y the maximum height.
                newPos.y = Mathf.Clamp(newPos.y, heightRange.x, heightRange.y);
            }

            transform.position = newPos;

            if(!isSyncDirection){ return; }
            // Facing turns at 80% of the position rate.
            transform.forward = Vector3.Lerp(transform.forward, target.forward, Time.deltaTime * speed * 0.8f);
        }

        public float CurrentDistance()
        {
            return (transform.position - target.transform.position).magnitude;
        }

        public void UpdateIsTrack(bool isTrack)
        {
            playTracking = isTrack;
        }

        //同期する物が変化した時、遅れを回避するため遅延なしで変更する
        public void UpdateTargetInTheMoment(Transform newTarget)
        {
            target = newTarget;
            transform.position = target.position;
        }

        public void UpdateIsSyncDirection(bool isSync)
        {
            isSyncDirection = isSync;
        }

        public void UpdateTarget(Transform newTarget)
        {
            target = newTarget;
        }

        public void UpdateTrackType(TrackType newType)
        {
            trackType = newType;
        }

        //1f~ 20fまでで　pos用補間係数の値をいい感じにリミット
        public void UpdateSpeed(int newSpeed)
        {
            speed = Mathf.Clamp(newSpeed, 1, 20);
        }

    }
}

/*
 * Singleton base for stage building, with empty virtual hooks for subclasses to fill and a
 * next-floor position that only subclasses can set.
 */
using UnityEngine;

namespace Dralavel
{
    public class StageManager : SingletonMonoBehaviour<StageManager>
    {
        public Vector3 NextFloorPos { get; protected set; }

        protected override void Awake()
        {
            base.Awake();

            SetParent(GameStructure.Type.Manager);
        }

        public virtual void CreateStage()
        {

        }

        public virtual void CreateInfiniteStage()
        {

        }

        public virtual void CreateNextFloor()
        {

        }

        public virtual void UpdateCurrentProgress(int floorId)
        {

        }
    }
}

/*
 * Organizes scene objects under a root "GameStructure" transform with child groups for managers,
 * observers and common objects. GetTrans maps a Type to its group. Each group transform is created
 * lazily on first access. The LevelDesign group is created the same way but is not placed under
 * the root.
 */
using UnityEngine;

namespace Dralavel
{
    public class GameStructure : SingletonMonoBehaviour<GameStructure>
    {
        public enum Type
        {
            Manager,
            Observer,
            LevelDesign,
            Common,
        }

        private Transform gameStructure;

        /// <summary>
        /// The group transforms are static and shared. After a scene load their objects are
        /// destroyed, and Unity's overloaded == reports them as null, so each getter creates a
        /// fresh one.
        /// </summary>
        private static Transform levelDesign;
        private static Transform managers;
        private static Transform observers;
        private static Transform common;

        public Transform MyGameStructure
        {
            get
            {
                // Creates a new empty root when none is set or the old one was destroyed.
                if (gameStructure == null)
                {
                    gameStructure = new GameObject("GameStructure").transform;
                }
                return gameStructure;
            }
            set
            {
                gameStructure = value;
            }
        }
        public static Transform LevelDesign
        {
            get
            {
                if (levelDesign == null)
                {
                    levelDesign = new GameObject("LevelDesign").transform;
                }
                return levelDesign;
            }
            set
            {
                levelDesign = value;
            }
        }
        public static Transform Managers
        {
            get
            {
                if (managers == null)
                {
                    managers = new GameObject("Managers").transform;
                }
                return managers;
            }
            set
            {
                managers = value;
            }
        }
        public static Transform Observers
        {
            get
            {
                if (observers == null)
                {
                    observers = new GameObject("Observers").transform;
                }
                return observers;
            }
            set
            {
                observers = value;
            }
        }
        public static Transform Common
        {
            get
            {
                if (common == null)
                {
                    common = new GameObject("Common").transform;
                }
                return common;
            }
            set
            {
                common = value;
            }
        }

        protected override void Awake()
        {
            base.Awake();
            Init();
        }

        private void Init()
        {
            // Reuses an existing scene object named GameStructure before MyGameStructure would
            // create a second root.
            var parent = GameObject.Find("GameStructure");
            if (parent != null)
            {
                gameStructure = parent.transform;
            }
            var tmp = MyGameStructure;
            // LevelDesign is not reparented here, so it stays at the scene root.
            Managers.SetParent(tmp);
            Observers.SetParent(tmp);
            Common.SetParent(tmp);
        }

        public Transform GetTrans(Type type)
        {
            if(type == Type.Manager)
            {
                return Managers;
            }
            if (type == Type.LevelDesign)
            {
                return LevelDesign;
            }
            if (type == Type.Observer)
            {
                return Observers;
            }
            if (type == Type.Common)
            {
                return Common;
            }
            // Reached only by a Type value outside the four declared members.
            return null;
        }
    }
}

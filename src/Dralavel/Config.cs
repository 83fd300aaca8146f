/*
 * Singleton holding runtime switches for vibration and sound, which moves itself under the Common
 * group of GameStructure on Awake.
 */
using UnityEngine;

namespace Dralavel
{
    public class Config : SingletonMonoBehaviour<Config>
    {
        public bool CanPlayVibration { get; set; }
        public bool CanPlaySound { get; set; }

        protected override void Awake()
        {
            base.Awake();
            SetParent(GameStructure.Type.Common);
        }
    }
}

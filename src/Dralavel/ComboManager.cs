/*
 * Holds a combo counter. Increase adds one and shows GOOD!, and ResetCombo returns the counter to
 * 1, showing MISS only when a combo was actually running.
 */
using UnityEngine;

namespace Dralavel
{
    public class ComboManager : SingletonMonoBehaviour<ComboManager>
    {
        public int CurrentCombo { get; private set; }

        const string key = "CurrentCombo";

        [SerializeField]
        Message message;

        // Start is called before the first frame update
        void Start()
        {
            // Start sets 0, so until Init runs the counter differs from the reset value of 1.
            CurrentCombo = 0;
        }

        public void Init()
        {
            CurrentCombo = 1;
        }

        public void ResetCombo()
        {
            // A reset from 1 stays silent; after one Increase the count is 2, so the reset shows
            // MISS.
            if(CurrentCombo != 1)
            {
                message.Display("MISS", 0.5f);
            }
            CurrentCombo = 1;
        }

        public void Increase()
        {
            CurrentCombo += 1;
            message.Display("GOOD!", 0.5f);
        }
        
        public void SaveCurrentCombo()
        {

        }
    }
}

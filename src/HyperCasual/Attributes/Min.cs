/*
 * Property attribute holding one float lower bound, which is zero when constructed without an
 * argument.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Min : PropertyAttribute
    {
        public float min;

        public Min()
        {
            this.min = 0;
        }

        public Min(float min)
        {
            this.min = min;
        }
    }
}

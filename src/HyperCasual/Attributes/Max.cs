/*
 * Property attribute holding one float upper bound, which is zero when constructed without an
 * argument.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Max : PropertyAttribute
    {
        public float max;

        public Max()
        {
            this.max = 0;
        }

        public Max(float max)
        {
            this.max = max;
        }
    }
}

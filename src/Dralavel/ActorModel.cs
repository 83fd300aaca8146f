/*
 * Empty MonoBehaviour base; its virtual Init does nothing unless overridden.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class ActorModel : MonoBehaviour
    {
        public virtual void Init()
        {
        }
    }
}

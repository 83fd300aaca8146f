/*
 * An empty MonoBehaviour component that adds no fields or behaviour.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class DralavelCanvas : MonoBehaviour
    {

    }
}

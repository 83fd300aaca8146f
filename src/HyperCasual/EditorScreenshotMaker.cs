/*
 * Empty MonoBehaviour; it adds no behavior to the GameObject it sits on.
 */
using UnityEngine;

namespace HyperCasual
{
    public class EditorScreenshotMaker : MonoBehaviour {
    }
}

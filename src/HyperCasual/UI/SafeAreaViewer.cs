/*
 * Empty component that runs in edit mode; it declares no members.
 */
using UnityEngine;

namespace HyperCasual.UI
{
    [ExecuteInEditMode]
    public class SafeAreaViewer : MonoBehaviour
    {
    }
}

/*
 * Marker property attribute with no data; only its presence on a field matters.
 */
using UnityEngine;

namespace HyperCasual.Attributes
{
    public class Disable : PropertyAttribute
    { }
}

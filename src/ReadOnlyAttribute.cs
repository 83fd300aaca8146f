/*
 * Empty PropertyAttribute used to tag serialized fields, such as ActorState's myState.
 */
using UnityEngine;

public class ReadOnlyAttribute : PropertyAttribute
{
}

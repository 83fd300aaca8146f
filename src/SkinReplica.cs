/*
 * Declares an empty component with no fields or methods of its own.
 */
using UnityEngine;
using Replica;
using Dralavel;

public class SkinReplica : MonoBehaviour
{
}

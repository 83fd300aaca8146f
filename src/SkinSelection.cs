/*
 * Declares an empty component that adds no behaviour of its own.
 */
using UnityEngine;
using Dralavel;

public class SkinSelection : MonoBehaviour
{

}

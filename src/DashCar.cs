/*
 * A BaseCar subtype with no members of its own, so it behaves exactly as BaseCar.
 */
using UnityEngine;

public class DashCar : BaseCar
{
}

/*
 * A MapModel subtype with no members of its own, so it behaves exactly as MapModel.
 */
using UnityEngine;
using Dralavel;

public class ObstacleModel : MapModel {

}

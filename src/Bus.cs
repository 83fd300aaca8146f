/*
 * A BaseCar subtype whose Awake only defers to BaseCar's light gathering.
 */
using UnityEngine;
using Dralavel;

public class Bus : BaseCar {
    protected override void Awake() {
        base.Awake();
    }
}

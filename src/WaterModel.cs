/*
 * Forwards player trigger entries to the owning map object's OnHittedEnter.
 */
using Dralavel;
using UnityEngine;

public class WaterModel : MapModel{
	private void OnTriggerEnter(Collider coll){
		if(!coll.CompareTag("Player"))return;
		MapObj.OnHittedEnter(coll);
	}
}

/*
 * Alternates two child sprite lamps: StartFrash lights the first, each Frash swaps both, and
 * EndFrash hides all child sprites. It needs at least two child sprites.
 */
using UnityEngine;

public class Lamp : MonoBehaviour {

	private SpriteRenderer[] lamps;
	private Coroutine cor;

	private void Awake(){
		lamps = GetComponentsInChildren<SpriteRenderer>();
		Init();
	}

	private void Init(){
		for(int i = 0; i < lamps.Length; i++){
			lamps[i].enabled = false;
		}
	}

	public void StartFrash(){
		lamps[0].enabled = true;
		lamps[1].enabled = false;
	}

	public void Frash(){
		lamps[0].enabled = !lamps[0].enabled;
		lamps[1].enabled = !lamps[1].enabled;
	}

	public void EndFrash(){
		Init();
	}

}

/*
 * Steps every pendulum's speed up by 2 on each call, wrapping from above 10 back to 2: for example
 * 8, then 10, then 2.
 */
using UnityEngine;

public class PendoloController : MonoBehaviour {
	
	public float velocita;
	public Pendolo[] pendoli;

	public void AumentaVelocita(){
		velocita += 2f;
		if(velocita > 10){
			velocita = 2f;
		}
		for (int i = 0; i < pendoli.Length; i++) {
			pendoli[i].velocita = velocita;
		}
	}
}

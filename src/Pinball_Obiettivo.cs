/*
 * Passes any trigger entry on the target to the table's PrendiObiettivo.
 */
using UnityEngine;

public class Pinball_Obiettivo : MonoBehaviour {
	public Pinball scriptPinball;

	void OnTriggerEnter2D () {
		scriptPinball.PrendiObiettivo();
	}
}

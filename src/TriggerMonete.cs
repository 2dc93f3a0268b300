/*
 * Passes indice to scriptMonete.TagliaTraguardo when a collider tagged ColliderMonete enters this
 * 2D trigger.
 */
using UnityEngine;

public class TriggerMonete : MonoBehaviour {

	public int indice;
	public CameraMonete scriptMonete;
	void OnTriggerEnter2D(Collider2D col)
	{
		if (col.CompareTag ("ColliderMonete")) {
			scriptMonete.TagliaTraguardo(indice);
		}

	}
}

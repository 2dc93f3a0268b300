/*
 * Plays the assigned clip when this 2D ball hits something faster than sogliaRumore, passing the
 * impact speed divided by 5.
 */
using UnityEngine;

public class Pallina : MonoBehaviour {

	public float sogliaRumore;
	public AudioClip suono;

	void OnCollisionEnter2D(Collision2D collision){
		if(collision.relativeVelocity.magnitude > sogliaRumore){
			var relVelocity = collision.relativeVelocity.magnitude / 5f;
			Singleton<GestoreSuoni>.Instance.Play(suono, 1f, 0.28f, relVelocity, Random.Range(0, 1), false);
		}
	}
}

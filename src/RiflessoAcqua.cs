/*
 * Loops forever: snaps back to the start position, then tweens to posFinale over velocita seconds.
 */
using UnityEngine;

public class RiflessoAcqua : MonoBehaviour
{
	private Vector3 posIniziale;
	public Vector3 posFinale;
	public float velocita;

	private void Start()
	{
		posIniziale = transform.position;
		Anima();
	}

	private void Anima()
	{
		transform.position = posIniziale;
		LeanTween.move(gameObject, posFinale, velocita).setOnComplete(Anima);
	}
}

/*
 * Cycles a SpriteRenderer through sprites every velocita seconds, wrapping back to the first.
 * Start runs as a coroutine, so the first swap shows sprites[1].
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpriteSheet : MonoBehaviour {

	public Sprite[] sprites;
	int index = 0;
	public float velocita;
	
	SpriteRenderer spriteRenderer;

	IEnumerator Start() {
		spriteRenderer = GetComponent<SpriteRenderer> ();
		while (true) {
			yield return new WaitForSeconds (velocita);
			index++;
			if (index >= sprites.Length) {
				index = 0;
			}
			spriteRenderer.sprite = sprites [index];
		}
	}
}

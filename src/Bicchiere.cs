using UnityEngine;

public class Bicchiere : MonoBehaviour {

	/* ----- Dichiarazione delle variabili ----- */

	public SpriteRenderer[] sprites;
	public Color[] colori;

	/* ----- Funzioni Unity ----- */
	void Start () {
		//Viene scelto un colore a caso dall'array per essere assegnato agli SpriteRenderer del bicchiere
		Color colore = colori[UnityEngine.Random.Range(0,colori.Length)];

		// One colour is used for every sprite so the glass parts match. colori must not be empty.
		for (int i = 0; i < sprites.Length; i++){
			sprites[i].color = colore;
		}
	}
}

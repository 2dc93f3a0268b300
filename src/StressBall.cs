/*
 * On start, sets the referenced material to a random colour from colori. This affects every
 * renderer that uses that material.
 */
using UnityEngine;

public class StressBall : MonoBehaviour {

	public Color[] colori;
	public Material materiale;

	void Start () {
		materiale.color = colori[Random.Range(0, colori.Length)];
	}

}

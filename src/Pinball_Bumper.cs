/*
 * Scores a bumper hit: the bumper pops to scalaGigante and eases back to normal size, keeping its
 * horizontal mirror when flipped.
 */
using UnityEngine;

public class Pinball_Bumper : MonoBehaviour {

	public Pinball pinballScript;

	public int punteggio = 5;
	public float velocitaRitorno = 1;
	public float scalaGigante = 1.5f;
	public bool flipped;

	Transform trans;
	float scala = 1;

	void Start () {
		trans = GetComponent<Transform>();
	}

	void Update () {
		// The scale moves toward 1 by a fraction of deltaTime times velocitaRitorno each frame; at
		// 60 fps with a speed of 1, 1.5 becomes about 1.49.
		scala = Mathf.Lerp(scala,1f,Time.deltaTime * velocitaRitorno);
		trans.localScale = Vector3.one * scala;
		// The mirror is applied again after each rescale, because the line above resets x to a
		// positive value.
		if(flipped){
			trans.localScale = new Vector3(trans.localScale.x * -1,trans.localScale.y,trans.localScale.z);
		}
	}
	void OnTriggerEnter2D () {
		trans.localScale = Vector3.one * scalaGigante;
		if(flipped){
			trans.localScale = new Vector3(trans.localScale.x * -1,trans.localScale.y,trans.localScale.z);
		}
		scala = scalaGigante;
		pinballScript.AddPunti(punteggio);
	}
}

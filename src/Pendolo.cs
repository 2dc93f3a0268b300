/*
 * Swings this object around its starting z angle along a sine wave and plays suono once near each
 * end of the swing.
 */
using UnityEngine;

public class Pendolo : MonoBehaviour {
	public float velocita;
	public float angolo;
	public AudioClip suono;
	bool suonato;

	Transform trans;

	float angoloIniziale;

	// Use this for initialization
	void Start () 
	{
		trans = GetComponent<Transform>();
		// The z angle at start is the centre of the swing.
		angoloIniziale = trans.localEulerAngles.z;
	}

	// Update is called once per frame
	void Update () {
		// For example, with angolo 30 the z angle moves between the start angle minus 30 and the
		// start angle plus 30.
		trans.localEulerAngles = new Vector3(trans.localEulerAngles.x,trans.localEulerAngles.y,angoloIniziale + Mathf.Sin(Time.time * velocita) * angolo);
		if(suono){
			// |sin| rises above 0.9 once near each extreme; suonato blocks repeats until the value
			// drops back below.
			if(Mathf.Abs(Mathf.Sin(Time.time * velocita)) > 0.9f){
				if(!suonato){
					Singleton<GestoreSuoni>.Instance.Play(suono,1f,0.1f,0.3f,(int)GestoreSuoni.Canale.SoundFx,true);
					suonato = true;
				}
			}
			else if(suonato){
				suonato = false;
			}

		}
	}
}

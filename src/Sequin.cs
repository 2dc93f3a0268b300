/*
 * Fills the rectangle between two corner markers with a grid of sequin clones, and tints the
 * camera background and the sequin material with one random colour. A trigger object follows the
 * touch: OnPress places it, Tocca updates its target, Update moves it toward that target, and
 * FinisciTratto hands it to a coroutine that carries it to the release point. Trigger enter and
 * exit events keep the list of overlapped sequins. FixedUpdate flips every overlapped sequin up or
 * down when the trigger moves mostly vertically. Each flip arms a vibration that Update fires
 * after a delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Sequin : MonoBehaviour {

	public GameObject prefabSequin;
	/// <summary>
	/// Holds the sequin transforms currently inside the trigger. OnTriggerEnter adds them without
	/// duplicates and OnTriggerExit removes them.
	/// </summary>
	public List<Transform> listaSequinToccati;
	public Transform direzioneOrientatoInBasso;
	public Transform direzioneOrientatoInAlto;

	public Transform myTrans;

	[Header("References")]
	public Transform angoloAltoSx;
	public Transform angoloBassoDx;

	private int numeroSequin;

	private GameObject[] listaSequin;
	public float gapTraRighe;
	public float distanzaTraFili;

	public Transform containerSequin;
	public Color colore;

	public Color[] coloriCausali;

	public Material materialeSequin;

	private Vector3 oldPosizioneTocco;

	public float sogliaY = 0.2f;
	public float dampingRotazione = 10;
	public float velocitaFinisciTratto = 10;

	public AudioClip suonoSequin;

	public float raggioSequin = 0.15f;
	/// <summary>
	/// Serves twice: it is the distance below which the trigger eases toward its target, and the
	/// largest step it takes per frame when farther away.
	/// </summary>
	public float diametroTrigger = 0.4f;
	public float velocitaLerp = 10f;

	#region Vibra

	public float sogliaVibra;
	/// <summary>
	/// OrientaSequin sets this flag and Update fires it. Flips made while it is already armed
	/// neither restart the timer nor add another vibration.
	/// </summary>
	bool vibra = false;
	float timerVibra = 0;

	#endregion

	#region Riflesso

	[Header("Riflesso")]
	public Transform riflesso;
	public SpriteRenderer riflessoSprite;
	float trasparenzaRiflesso;
	float altezzaRiflesso;
	Vector3 accelerazione;

	#endregion

	public void Start () {
		Genera ();
	}

	[ContextMenu("Rigenera!")]
	public void Rigenera(){
		Cancella ();
		Genera ();
	}

	public void Genera() {

		// The integer Random.Range excludes its upper bound, so any colour index can be picked. An
		// empty array throws here.
		colore = coloriCausali[Random.Range(0,coloriCausali.Length)];
		Camera.main.backgroundColor = colore;
		materialeSequin.color = colore;

		numeroSequin = 0;

		float hite = angoloAltoSx.position.y;
		// This first pass only counts sequins to size the array, so its loops must stay identical
		// to the filling loops below. For example, a top of 5, a bottom of -5 and a gap of 1 give
		// rows at 5 down to -4, which is 10 rows. With x from -3 to 3 in steps of 0.5, that is 12
		// per row, so 120 sequins.
		for(float y = hite; y > angoloBassoDx.position.y; y -= gapTraRighe) {

			float wite = angoloAltoSx.position.x;
			for(float x = wite; x < angoloBassoDx.position.x; x += distanzaTraFili + raggioSequin) {
				numeroSequin++;
			}

		}

		Debug.Log (numeroSequin);
		listaSequin = new GameObject[numeroSequin];



		int contLinee = 0;
		int cont = 0;

		float hite2 = angoloAltoSx.position.y;
		for(float y = hite2; y > angoloBassoDx.position.y; y -= gapTraRighe) {

			float wite = angoloAltoSx.position.x;
			for(float x = wite; x < angoloBassoDx.position.x; x += distanzaTraFili + raggioSequin) {
				// Odd rows are shifted right by raggioSequin so that the rows interleave.
				listaSequin [cont] = Instantiate (prefabSequin, new Vector3 (x + ((contLinee % 2 == 0) ? 0f : raggioSequin) , y, containerSequin.position.z + contLinee * 0.01f), direzioneOrientatoInAlto.rotation);
				Transform sequin = listaSequin [cont].transform;
				sequin.SetParent (containerSequin);
				// The depth is recomputed from the sequin's height, so it follows the slope
				// between the two corners' z values.
				sequin.position = new Vector3 (sequin.position.x, sequin.position.y, CoordinataZ (sequin));
				listaSequin [cont].SetActive (true);
				cont++;
			}
			contLinee++;
		}

		Debug.Log (cont);

		prefabSequin.SetActive (false);
	}

	void Update () {
		

		#region Gestione riflesso su immagine
		accelerazione = Vector3.Lerp (accelerazione, Input.acceleration, Time.deltaTime * 3);
		trasparenzaRiflesso = Input.acceleration.x;
		trasparenzaRiflesso = Mathf.Abs (trasparenzaRiflesso);
		// For example, an x of 0.5 gives (1 - 0.5) * 0.1 = 0.05 alpha. A level device gives 0.1.
		trasparenzaRiflesso = (1 - trasparenzaRiflesso) * 0.1f;
		riflessoSprite.color = new Color (1f, 1f, 1f, trasparenzaRiflesso);

		// The smoothed value drives the height, so the reflection drifts instead of jittering.
		altezzaRiflesso = accelerazione.y * 10;

		riflesso.position = new Vector3 (0f, altezzaRiflesso, 2.45f);

		#endregion

		if (isTouching) {
			MuoviTrigger ();
		}

		#region Vibranza

		if (vibra) {
			timerVibra += Time.deltaTime;
			if (timerVibra > sogliaVibra) {
				Singleton<Controller>.Instance.Vibra(8);
				vibra = false;
				timerVibra = 0;
			}
		}

		#endregion

	}

	/// <summary>
	/// Steps larger than diametroTrigger are cut to that length per frame, whatever the frame rate.
	/// For example, a target 1.0 away with a value of 0.4 moves the trigger 0.4.
	/// </summary>
	void MuoviTrigger(){
		if (Vector3.Distance (myTrans.position, wantedPos) < diametroTrigger) {
			myTrans.position = Vector3.Lerp (myTrans.position, wantedPos, Time.deltaTime * velocitaLerp);
		} else {
			myTrans.position += (wantedPos - myTrans.position).normalized * diametroTrigger;
		}
	}

	void FixedUpdate () {

		// oldTransPosition is updated only after a change, so the delta is measured from the last
		// position at which the trigger moved.
		if (myTrans.position != oldTransPosition) {
			Vector3 deltaPosition = myTrans.position - oldTransPosition;
			if (Mathf.Abs (deltaPosition.y) > sogliaY) {
				if (Mathf.Abs (deltaPosition.y) > Mathf.Abs (deltaPosition.x)) {
					
					int direzione;
					// 1 means upward (flip toward +90), 0 means downward (-90).
					direzione = deltaPosition.y > 0 ? 1 : 0;

					foreach (Transform sequin in listaSequinToccati) {
						OrientaSequin (sequin, direzione);
					}

				}
			}

			oldTransPosition = myTrans.position;

		}

	}

	/// <summary>
	/// Mathf.Lerp clamps percent to 0..1. A percent of 0 gives angoloAltoSx's z and 1 gives
	/// angoloBassoDx's z. The inverted form swaps the ends and pushes 3 units farther.
	/// </summary>
	float CoordinataZ(Transform trans, bool invertita = false){

		float percent =  GarvedexFramework.Map(trans.position.y, angoloBassoDx.position.y, angoloAltoSx.position.y, 0, 1f);
		float result = Mathf.Lerp (angoloAltoSx.position.z, angoloBassoDx.position.z, percent);
		if(invertita){
			result = Mathf.Lerp (angoloBassoDx.position.z, angoloAltoSx.position.z, percent);
			result += 3;
		}
		return result;

	}

	public void Cancella(){

		if (containerSequin.childCount > 0) {
			// The loop walks backwards because DestroyImmediate removes each child at once and
			// shifts the indices after it.
			for (int i = containerSequin.childCount - 1; i >= 0; i--) {
				Transform child = containerSequin.GetChild(i);
				DestroyImmediate (child.gameObject);
			}
		}

	}

	#region Metodi richiamati dagli script
	public void OnPress(Tocco tocco) {
		
		myTrans.position = GarvedexFramework.AzzeraAsse (tocco.posizioneWorld, Asse.z);
		// Starting the old position at the press point means the press itself never counts as a
		// vertical move.
		oldTransPosition = GarvedexFramework.AzzeraAsse (tocco.posizioneWorld, Asse.z);
		wantedPos = tocco.posizioneWorld;
		isTouching = true;
	}

	Vector3 wantedPos;
	Vector3 oldTransPosition;

	bool isTouching;
	public void Tocca(Tocco tocco) {

		wantedPos = GarvedexFramework.AzzeraAsse (tocco.posizioneWorld, Asse.z);

	}

	public void FinisciTratto(Tocco tocco) {

		isTouching = false;
		StartCoroutine (FinisciTrattoCoroutine (tocco.posizioneWorld));

	}

	IEnumerator FinisciTrattoCoroutine(Vector3 pos){

		// The start value guarantees that the loop body runs at least once.
		float distanza = 1000;

		// Keeps moving the trigger until it is within 1 unit of the release point in x and y, or a
		// new touch takes it.
		while (distanza > 1 && !isTouching) {

			distanza = Vector3.Distance (GarvedexFramework.AzzeraAsse(myTrans.position, Asse.z), GarvedexFramework.AzzeraAsse(pos, Asse.z));

			if (Vector3.Distance (myTrans.position, pos) < diametroTrigger) {
				myTrans.position = Vector3.Lerp (myTrans.position, pos, Time.deltaTime * velocitaFinisciTratto);
			} else {
				myTrans.position += (pos - myTrans.position).normalized * diametroTrigger;
			}

			yield return null;
		}

	}

	#endregion

	#region Logica e attivazione del sequino
	void OnTriggerEnter(Collider other) {

		if (!listaSequinToccati.Contains (other.transform)) {
			listaSequinToccati.Add (other.transform);
		}

	}

	void OnTriggerExit(Collider other) {

		if (listaSequinToccati.Contains (other.transform)) {
			listaSequinToccati.Remove (other.transform);
		}

	}

	public void OrientaSequin(Transform sequin, int direzione) {

		int dir = 0;

		// Only a local x angle between 80 and 100 counts as facing up. A sequin at -90 reads back
		// as 270, so it counts as down.
		if (sequin.localEulerAngles.x > 80) {
			if (sequin.localEulerAngles.x < 100) {
				dir = 1;
			}
		}

		// A sequin that is already facing the requested way gets no tween and arms no vibration.
		if (direzione == dir) {
			return;
		}

		vibra = true;

		// Any running tween is cancelled first, so a newer flip replaces an unfinished one.
		LeanTween.cancel (sequin.gameObject);

		LeanTween.rotateX (sequin.gameObject, (direzione == 0) ? -90 : 90, 0.1f);
		LeanTween.moveZ (sequin.gameObject, CoordinataZ (sequin, direzione == 0 ? false : true), 0.15f);

	}


	#endregion

}

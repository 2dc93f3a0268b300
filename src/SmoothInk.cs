/*
 * Draws ink trails with touches, handling at most tocchiMassimi touches that hit layerMask within
 * 20 units. A touch's start arms toccato, and its first move spawns a trail under containerScie,
 * plays a random sound and shows the undo and clear buttons. The trail then eases toward the hit
 * point with the brush following it. On release, a coroutine carries the trail to the release
 * point, and the trail becomes the one Undo removes. toccato and sciaAttuale are single fields
 * shared by all touches.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SmoothInk : MonoBehaviour {

	public LayerMask layerMask;

	public int tocchiMassimi;

	public float velocitaLerp;

	public GameObject prefabTocco;
	public GameObject prefabToccoMirror;

	public Transform pennello;
	public GameObject sciaAttuale;
	public Transform containerScie;

	public AudioClip[] suoni;

	GameObject oldScia;
	public GameObject pulsanteUndo;
	public GameObject pulsanteCancella;

	Camera teleCamera;
	bool toccato;

	void Start () {
		teleCamera = Camera.main;
	}

	public void TogglePennello() {
		pennello.gameObject.SetActive (!pennello.gameObject.activeSelf);
	}

	void Update () {

		// The brush's y scale is taken from Map of its height from -5..5 into 0.35..0.5.
		pennello.localScale = new Vector3 (0.5f, GarvedexFramework.Map (pennello.position.y, -5f, 5f, 0.35f, 0.5f), 0.5f);
		
		int tocchi = Input.touchCount;
		if (tocchi > tocchiMassimi) {
			tocchi = tocchiMassimi;
		}

		for (int i = 0; i < tocchi; i++) {

			Touch touch = Input.GetTouch (i);
			Ray ray = teleCamera.ScreenPointToRay (touch.position);
			RaycastHit hit = new RaycastHit ();

			if (Physics.Raycast (ray, out hit, 20, layerMask.value)) {

				if (touch.phase == TouchPhase.Began) {
					toccato = true;
				}
				if (touch.phase == TouchPhase.Moved && toccato) {
					AppariPennello ();
					Singleton<GestoreSuoni>.Instance.Play (suoni [Random.Range (0, suoni.Length)], 1f, 0.1f, 0.5f, (int)GestoreSuoni.Canale.SoundFx, true);
					pulsanteCancella.SetActive (true);
					pulsanteUndo.SetActive (true);
					sciaAttuale = Instantiate (prefabTocco, hit.point, Quaternion.identity);
					sciaAttuale.transform.SetParent (containerScie, true);
					sciaAttuale.SetActive (true);
					// Clearing toccato here means each touch spawns only one trail.
					toccato = false;

				}
				if (!toccato && sciaAttuale) {
					sciaAttuale.transform.position = Vector3.Lerp (sciaAttuale.transform.position, hit.point, Time.deltaTime * velocitaLerp);
					pennello.position = sciaAttuale.transform.position;
				}

				if (!toccato && touch.phase == TouchPhase.Ended) {
					if (sciaAttuale) {
						StartCoroutine (FinisciTratto (hit.point, sciaAttuale));
					}
					// Only the most recently ended trail can be undone.
					oldScia = sciaAttuale;
					sciaAttuale = null;
					ScompariPennello ();
				}

			}
		}
	}

	IEnumerator FinisciTratto(Vector3 pos, GameObject scia){
		float distanza = 1000;

		// The loop ends when the trail is within 1 unit of the release point in x and y, moving at
		// twice the drawing speed.
		while (distanza > 1) {

			distanza = Vector3.Distance (GarvedexFramework.AzzeraAsse(scia.transform.position, Asse.z), GarvedexFramework.AzzeraAsse(pos, Asse.z));
			scia.transform.position = Vector3.Lerp (scia.transform.position, pos, Time.deltaTime * velocitaLerp * 2);
			pennello.position = scia.transform.position;

			yield return null;
		}
	}

	public void ScompariPennello() {
		LeanTween.cancel (pennello.gameObject);
		LeanTween.alpha (pennello.gameObject, 0f, 0.1f);
	}

	public void AppariPennello() {
		LeanTween.cancel (pennello.gameObject);
		LeanTween.alpha (pennello.gameObject, 1f, 0.1f);
	}

	public void Cancella() {
		
		// Destroy takes effect at the end of the frame, so the children can be enumerated while
		// they are destroyed.
		foreach (Transform scia in containerScie) {
			Destroy (scia.gameObject);
		}

		pulsanteUndo.SetActive (false);

	}

	public void Undo() {
		Destroy (oldScia);
		pulsanteUndo.SetActive (false);
	}
}

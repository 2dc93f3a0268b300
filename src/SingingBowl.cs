/*
 * Handles a single touch on a bowl. A touch-down that hits layerMask aims the mallet pivot from
 * the hit point toward the collider and swings the mallet. If the touch is released within
 * sogliaTap, the dong plays and the device vibrates. A touch held longer rubs the bowl: rays
 * against layerMask2 keep turning the pivot smoothly, and each frame's angular movement adds to
 * the volume. The volume decays every frame and the looping sound's volume eases toward it.
 */
using UnityEngine;

public class SingingBowl : MonoBehaviour {

	public Transform puntatore, collisore;
	public Transform mazza;
	public bool toccato;
	public Transform pernoMazza;
	public Transform pernoCamera;

	public float lerpSpeed;
	public float angolo;

	[Range(0,1)]
	public float volume;
	public float modificatoreVolume;

	public float velocitaFadeOutVolume;
	public float volumeLerpSpeed;

	float oldAngolo;

	Vector3 posizioneNormalizzataPuntatore;
	Vector3 posizioneNormalizzataCollisore;

	public AudioSource suono;
	public AudioSource suonoDong;
	public AudioClip suonoDongClip;

	float timerInputGiu;
	public float sogliaTap;
	int numTocchi;
	bool inputGiu;
	bool inputSu;
	bool inputOn;
	Vector3 inputPosition;


	public Camera teleCamera;
	public LayerMask layerMask, layerMask2;

	void Update () {
		// Only exactly one touch is handled. Any other count clears the held and down flags.
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch (0);
			inputGiu = touch.phase == TouchPhase.Began;
			inputOn = true;
			inputSu = touch.phase == TouchPhase.Ended;
			inputPosition = new Vector3 (touch.position.x, touch.position.y, teleCamera.transform.position.z);
		} else {
			inputOn = false;
			inputGiu = false;
		}
		if (inputGiu) {
			Ray ray = teleCamera.ScreenPointToRay (inputPosition);
			RaycastHit hit = new RaycastHit ();

			if (Physics.Raycast (ray, out hit, 100, layerMask.value)) {
				toccato = true;
				puntatore.position = hit.point;
				timerInputGiu = 0;
				puntatore.position = hit.point;
				posizioneNormalizzataPuntatore = puntatore.position;
				posizioneNormalizzataPuntatore.y = 0;
				posizioneNormalizzataCollisore = collisore.position;
				posizioneNormalizzataCollisore.y = 0;
				angolo = Vector3.Angle (Vector3.forward, posizioneNormalizzataCollisore - posizioneNormalizzataPuntatore);
				// This gives a 0..360 heading seen from above. A direction along +z gives 0, +x
				// gives 90, and -x gives 90 from forward but 180 from right, so 270.
				angolo = Vector3.Angle (Vector3.right, posizioneNormalizzataCollisore - posizioneNormalizzataPuntatore) > 90f ? 360 - angolo : angolo;

				// A lerp factor of 1 snaps the pivot at once. The rubbing branch below eases it
				// instead.
				pernoMazza.localEulerAngles = new Vector3 (pernoMazza.localEulerAngles.x, Mathf.LerpAngle (pernoMazza.localEulerAngles.y, angolo - 180, 1), pernoMazza.localEulerAngles.z);
				oldAngolo = angolo;

				// The mallet is set to -40 and tweened back to -20 over 0.1 s, which makes a quick
				// strike.
				mazza.localEulerAngles = new Vector3 (-40, mazza.localEulerAngles.y, mazza.localEulerAngles.z);
				LeanTween.rotateLocal (mazza.gameObject, new Vector3 (-20, mazza.localEulerAngles.y, mazza.localEulerAngles.z), 0.1f);
			}
		}
		if (inputOn) {
			timerInputGiu += Time.deltaTime;
			if (timerInputGiu > sogliaTap) {
				Ray ray = teleCamera.ScreenPointToRay (inputPosition);
				RaycastHit hit = new RaycastHit ();


				// Requiring toccato means rubbing only continues a touch that began on the bowl.
				if (toccato && Physics.Raycast (ray, out hit, 100, layerMask2.value)) {
					puntatore.position = hit.point;
					posizioneNormalizzataPuntatore = puntatore.position;
					posizioneNormalizzataPuntatore.y = 0;
					posizioneNormalizzataCollisore = collisore.position;
					posizioneNormalizzataCollisore.y = 0;
					angolo = Vector3.Angle (Vector3.forward, posizioneNormalizzataCollisore - posizioneNormalizzataPuntatore);
					angolo = Vector3.Angle (Vector3.right, posizioneNormalizzataCollisore - posizioneNormalizzataPuntatore) > 90f ? 360 - angolo : angolo;
					pernoMazza.localEulerAngles = new Vector3 (pernoMazza.localEulerAngles.x, Mathf.LerpAngle (pernoMazza.localEulerAngles.y, angolo - 180, Time.deltaTime * lerpSpeed), pernoMazza.localEulerAngles.z);

					// Volume rises with how far the mallet moved around the bowl this frame, the short
					// way across 0/360, and is clamped to 0..1 below.
					volume += Mathf.Abs (Mathf.DeltaAngle (oldAngolo, angolo)) * modificatoreVolume;
					oldAngolo = angolo;
				}
			}
		} 
		if (inputSu && toccato) {
			toccato = false;
			// A release within sogliaTap counts as a tap, so only taps produce the dong.
			if (timerInputGiu <= sogliaTap) {
				suonoDong.PlayOneShot (suonoDongClip);
				Singleton<Controller>.Instance.Vibra (4);
			}
			timerInputGiu = 0;
		}
		if (volume > 0) {
			volume -= Time.deltaTime * velocitaFadeOutVolume;
		}
		// The clamp keeps the volume in 0..1 against both the additions from rubbing and overshoot
		// from the decay.
		volume = Mathf.Clamp (volume, 0, 1);
		suono.volume = Mathf.Lerp (suono.volume, volume, Time.deltaTime * volumeLerpSpeed);
	}
}

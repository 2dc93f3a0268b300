using UnityEngine;

public class Spinner : MonoBehaviour {

	#region Input

	int numTocchi;
	bool inputGiu;
	bool inputSu;
	bool inputOn;
	Vector3 inputPosition;

	#endregion

	Camera teleCamera;
	public LayerMask layerMask;

	Vector3 posToccoStart;
	Vector3 posizioneDragger;
	float angoloIniziale;
	float angoloCorrente;
	float angoloLastFrame;
	float deltaAngolo;

	float timerToccato;
	public float sogliaToccato;
	public float clampInerzia;
	public float modificatoreInerzia;
	public float coefficenteFrenata;

	[HideInInspector]
	public float angoloInerzia;
	public Transform spinner;

	bool premuto;
	bool toccato;

	public AudioSource myAudio;

	#region Init Methods
	void Start() {
		teleCamera = Camera.main;
	}

	#endregion

	#region Update

	void Update () {

		#region Input
		if (Input.touchCount == 1) {
			Touch touch = Input.GetTouch (0);
			inputGiu = touch.phase == TouchPhase.Began;
			inputOn = true;
			inputSu = touch.phase == TouchPhase.Ended;
			inputPosition = new Vector3 (touch.position.x, touch.position.y, 0);
		} else {
			inputOn = false;
			inputGiu = false;
		}
		#endregion

		#region Prima pressione
		if (inputGiu) {
			Ray ray = teleCamera.ScreenPointToRay (inputPosition);
			RaycastHit hit = new RaycastHit ();

			if (Physics.Raycast (ray, out hit, 100, layerMask.value)){
				// While the spinner turns faster than 10, a touch is only tentative: it has to be
				// held past sogliaToccato to grab the spinner, so a brief touch does not stop it.
				if (Mathf.Abs (angoloInerzia) > 10) {
					toccato = true;
					posToccoStart = hit.point;
					posToccoStart.z = 0;
					angoloIniziale = Angle360 (Vector3.up, posToccoStart - spinner.position, Vector3.right);
					angoloLastFrame = angoloIniziale;
				} else {
					premuto = true;
					posToccoStart = hit.point;
					posToccoStart.z = 0;
					angoloIniziale = Angle360 (Vector3.up, posToccoStart - spinner.position, Vector3.right);
					angoloLastFrame = angoloIniziale;
					angoloInerzia = 0;
				}
			}
		}
		#endregion

		#region Input persistente
		if (inputOn) {
			if (toccato) {
				timerToccato += Time.deltaTime;
				// Holding past the threshold stops the inertia and hands control to the finger.
				if (timerToccato > sogliaToccato) {
					premuto = true;
					toccato = false;
					timerToccato = 0;
					angoloInerzia = 0;
				}
			}

			if (premuto) {
				posizioneDragger = teleCamera.ScreenToWorldPoint (inputPosition);
				posizioneDragger.z = 0;
				angoloCorrente = Angle360 (Vector3.up, posizioneDragger - spinner.position, Vector3.right);
				// The rotation follows the finger's angular change around the spinner centre each
				// frame, taken the short way across 0/360.
				deltaAngolo = Mathf.DeltaAngle (angoloLastFrame, angoloCorrente);
				spinner.Rotate (-Vector3.forward * deltaAngolo);
			}
		}
		#endregion

		#region Input rilasciato
		// A touch released before sogliaToccato leaves the spinner turning.
		if (inputSu) {
			toccato = false;
			timerToccato = 0;
		}
		if (inputSu && premuto) {
			premuto = false;
			Debug.Log (deltaAngolo);
			// Release speed is the last frame's delta scaled by modificatoreInerzia and clamped to
			// ±clampInerzia.
			angoloInerzia = deltaAngolo;
			angoloInerzia *= modificatoreInerzia;
			angoloInerzia = Mathf.Clamp (angoloInerzia, -clampInerzia, clampInerzia);
		}
		#endregion

		if (angoloInerzia != 0) {
			spinner.Rotate (-Vector3.forward * angoloInerzia);
			// Friction is linear in time; below 0.1 the inertia is set to zero so the spinner does
			// not creep forever.
			if (Mathf.Abs (angoloInerzia) > 0.1f) {
				if (angoloInerzia > 0) {
					angoloInerzia -= Time.deltaTime * coefficenteFrenata;
				} else {
					angoloInerzia += Time.deltaTime * coefficenteFrenata;
				}
			} else {
				angoloInerzia = 0;
			}

		}

		// Only a held spinner tracks the angle, so the one set on touch stays until the grab.
		if (premuto)
			angoloLastFrame = angoloCorrente;

		// Sound volume is 0 at rest and 1 at the clamped maximum speed.
		myAudio.volume = Mathf.Abs (angoloInerzia) / clampInerzia;
	}

	#endregion

	/// <summary>
	/// Returns 0..360 by checking which side of "right" the vector lies on, since Vector3.Angle
	/// alone gives 0..180.
	/// </summary>
	float Angle360(Vector3 from, Vector3 to, Vector3 right) {
		float angolo = Vector3.Angle (from, to);
		return Vector3.Angle (right, to) > 90f ? 360 - angolo : angolo;
	}

}

/*
 * Reads the device accelerometer to push a set of 2D balls. Each physics step adds a tilt force
 * proportional to the reading to every ball. Each frame, a low-pass filtered reading is compared
 * with the raw one to detect a shake, which fires random impulses. Start must run first: it fills
 * the rigidbody arrays, squares the threshold and seeds the filter that Update and FixedUpdate
 * rely on.
 */
using UnityEngine;

public class Accelerometro : MonoBehaviour
{

	/* ----- Dichiarazione delle variabili ----- */

	[Header("Parametri")]
	[Tooltip("Se flaggato, utilizza esclusivamente l'asse X")]
	public bool xAxisOnly; 

	[Tooltip("Potenza dello scuotimento")]
	public float potenzaShake = 100;

	[Tooltip("Potenza da applicare alla forza di inclinazione data dall'accelerometro")]
	public float potenzaInclinazione = 70;

	[Tooltip("Come aggiornare l'accelerometro")]
	public float accelerometerUpdateInterval = 1.0f / 60.0f;

	[Tooltip("Filtro passa basso per avere un valore più liscio")]
	public float lowPassKernelWidthInSeconds = 1.0f;

	[Tooltip("Valore di soglia dello scuotimento")]
	public float shakeDetectionThreshold = 2.0f;

	[HideInInspector]
	public Vector3 inclinazione;

	public GameObject[] palle;
	private Rigidbody2D[] palleRigid;
	private Transform[] palleTrans;

	private Vector3 oldAccelerazione;
	private float lowPassFilterFactor;
	private Vector3 deltaAcceleration;
	private Vector3 acceleration;
	private Vector3 lowPassValue;

	/* ----- Funzioni Unity ----- */

	void Start(){
		// Creo liste di riferimenti
		palleRigid = new Rigidbody2D[palle.Length];
		palleTrans = new Transform[palle.Length];

		// Riempio liste
		for(int i = 0; i < palle.Length; i++){
			palleRigid[i] = palle[i].GetComponent<Rigidbody2D>();
			palleTrans[i] = palle[i].GetComponent<Transform>();
		}

		// With the defaults, (1/60) / 1 gives about 0.0167, so each frame the filtered value moves
		// about 1.7% of the way toward the raw reading.
		lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds; // Tweakable
		// Squared once so Update can compare it with sqrMagnitude; the default 2 becomes 4, so a
		// shake needs a deviation of at least 2.
		shakeDetectionThreshold *= shakeDetectionThreshold;
		lowPassValue = Input.acceleration;
	}

	void FixedUpdate(){
		if (Input.acceleration != Vector3.zero){
			InputMio(Input.acceleration);
		}
	}

	void Update(){
		// Calcolo la accelerazione corrente e la accelerazione con filtro passa basso
		acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
		deltaAcceleration = acceleration - lowPassValue;

		if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold){
			Scuoti();
		}
	}

	/* ----- Funzioni pubbliche ----- */

	// Applica delle forze a caso sull'asse x e y
	public void Scuoti(){
		for (int i = 0; i < palleRigid.Length; i++){
			// The random direction is normalized so each ball gets an impulse of size
			// potenzaShake, whatever the random values were.
			palleRigid[i].AddForce(new Vector2(UnityEngine.Random.Range(-1f,1f), UnityEngine.Random.Range(-1f,1f)).normalized * potenzaShake, ForceMode2D.Impulse);
		}
		// Vibra il telefono
		Controller.Instance.Vibra(3);
	}

	// Muovi le palline in base alla accelerazione
	public void InputMio(Vector3 vettore){
		vettore.z = 0;

		// Dead zone: once z is dropped, readings below 0.2 add no force, so a phone lying almost
		// flat leaves the balls still.
		if(vettore.magnitude < 0.2f){
			return;
		}
		inclinazione = vettore * potenzaInclinazione;
		if(xAxisOnly){
			inclinazione.y = 0;
		}

		for (int i = 0; i < palle.Length; i++){
			// Uses the default continuous force mode, applied on every FixedUpdate, so tilting
			// acts like steady gravity rather than a kick.
			palleRigid[i].AddForce(new Vector2(inclinazione.x,inclinazione.y));
		}

		SvegliaPalle();
	}

	/* -----  Funzioni private ----- */

	private void SvegliaPalle(){
		for (int i = 0; i < palle.Length; i++){
			if(palleRigid[i].IsSleeping()){
				palleRigid[i].WakeUp();
			}
		}
	}
}

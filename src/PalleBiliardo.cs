/*
 * Scatters numPalle ball instances over the play area and moves them from the device
 * accelerometer. Every physics step, a non-zero tilt pushes each ball. Every frame, a low-pass
 * filter separates sudden jolts from steady tilt, and a jolt gives every ball a random impulse.
 * Start must run CreaPalle before filling the cached Rigidbody2D and Transform arrays, because
 * CreaPalle replaces palle.
 */
using UnityEngine;

public class PalleBiliardo : MonoBehaviour
{

	public float accelerometerUpdateInterval = 0.3f / 18f;
	public float lowPassKernelWidthInSeconds = 1.0f; // controlla l'effetto dell'accelerimetro
	public float shakeDetectionThreshold = 2.0f;

	public float potenzaShake;
	public int numPalle;
	public GameObject pallaPrefab;
	public float potenzaInclinazione;
	public Vector3 inclinazione;
	public Transform piano;
	public GameObject[] palle;
	Rigidbody2D[] palleRigid;
	Transform[] palleTrans;
	Vector3 oldAccelerazione;
	float lowPassFilterFactor;
	Vector3 deltaAcceleration;
	Vector3 acceleration;
	Vector3 lowPassValue;

	void Start()
	{
		CreaPalle();
		palleRigid = new Rigidbody2D[palle.Length];
		palleTrans = new Transform[palle.Length];
		for (int i = 0; i < palle.Length; i++)
		{
			palleRigid[i] = palle[i].GetComponent<Rigidbody2D>();
			palleTrans[i] = palle[i].GetComponent<Transform>();
		}
		// With the defaults this is (0.3/18)/1, about 0.0167, so each frame moves the filtered
		// value about 1.7% of the way toward the raw reading.
		lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		// The threshold is squared once because it is compared with sqrMagnitude; the default 2
		// becomes 4.
		shakeDetectionThreshold *= shakeDetectionThreshold;
		// Starting the filter at the current reading keeps the first frames from looking like a
		// shake.
		lowPassValue = Input.acceleration;
	}

	void CreaPalle()
	{
		palle = new GameObject[numPalle];
		for (int i = 0; i < numPalle; i++)
		{
			// Each coordinate falls in the range -4.5 to 4.5 around the origin, with z kept at 0.
			var posizioneRandom = new Vector3((Random.value - 0.5f) * 9f, (Random.value - 0.5f) * 9f, 0);
			palle[i] = Instantiate(pallaPrefab, posizioneRandom, Quaternion.identity);
			palle[i].transform.SetParent(transform);
		}
	}


	void FixedUpdate()
	{

		// A zero reading is skipped, so no tilt force is applied when the accelerometer reports
		// nothing.
		if (Input.acceleration != Vector3.zero)
		{
			InputMio(Input.acceleration);
		}
	}

	void Update()
	{
		// low pass filter
		acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
		deltaAcceleration = acceleration - lowPassValue;
		// A shake is any frame where the raw reading differs from the filtered value by at least
		// the original threshold.
		if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
		{
			for (int i = 0; i < palleRigid.Length; i++)
			{
				var direzioneRandom = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
				palleRigid[i].AddForce(direzioneRandom.normalized * potenzaShake, ForceMode2D.Impulse);
			}
			Singleton<Controller>.Instance.Vibra(3);
		}
	}

	public void InputMio(Vector3 vettore)
	{
		// Only x and y drive the balls; readings whose planar size is below 0.2 act as a dead
		// zone.
		vettore.z = 0;
		if (vettore.magnitude < 0.2f)
		{
			return;
		}
		inclinazione = vettore * potenzaInclinazione;

		for (int i = 0; i < palle.Length; i++)
		{
			palleRigid[i].AddForce(new Vector2(inclinazione.x, inclinazione.y));
		}
		// Sleeping bodies are woken after the force is added, so resting balls respond to a new
		// tilt.
		SvegliaPalle();
	}

	void SvegliaPalle()
	{
		for (int i = 0; i < palle.Length; i++)
		{
			if (palleRigid[i].IsSleeping())
			{
				palleRigid[i].WakeUp();
			}
		}
	}
}

using UnityEngine;

public class AccelerometroGravita : MonoBehaviour {
	// per evitare l'overshoot - modifica il comportamento dell'accelerometro
	[Tooltip("Modificatore della velocità di gravità")]
	public float modificatoreGravita;

	private Vector3 gravita;
	private Vector3 accelerazioneTelefono;

	void Start () {
	
	}

	void Update () {
		// prendiamo i dati dall'accelerometro
		accelerazioneTelefono = Input.acceleration * modificatoreGravita;
		// Z is dropped so gravity stays in the screen plane. Physics.gravity is global and acts on
		// every 3D rigidbody in the scene.
		accelerazioneTelefono.z = 0;
		// creiamo un vettore gravità
		gravita = accelerazioneTelefono;

		// applichiamo il vettore gravità
		Physics.gravity = gravita;
	}
}

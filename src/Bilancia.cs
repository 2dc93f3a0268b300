using UnityEngine;
using UnityEngine.UI;

public class Bilancia : MonoBehaviour {

	/* ----- Dichiarazione delle variabili ----- */

	public Collider2D myCollider2D;
	public int tocchi; // Il numero di tocchi
	public Transform ruota;

	private float desiredZ;
	private float realZ;

	// Velocità del LERP fra i tocchi
	public float velocita;

	public AudioClip suono;

	/* ----- Funzioni Unity ----- */
	void Update () {
		// More than 7 touches fall into the reset branch and set tocchi to 0.
		if(Input.touchCount > 0 && Input.touchCount <= 7){
			// Starts from 0 each frame, so the wheel comes back once no touch is on it.
			tocchi = 0;
			// Il ciclo serve per verificare ogni volta se ho tocco sopra il collider, solo se ho più di un touch dato sullo schermo
			for (int i = 0; i < Input.touchCount; i++){
				// Prendo la posizione del touch
				Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);

				// Converto la posizione 3d nella posizione 2d
				Vector2 touch2DPos = new Vector2(touchPos.x,touchPos.y);

				// Suono e vibrazione quando inizio a toccare il collider e quando finisco di toccare il collider
				if((Input.GetTouch(i).phase == TouchPhase.Began || Input.GetTouch(i).phase == TouchPhase.Ended)
					&& myCollider2D == Physics2D.OverlapPoint(touch2DPos)){
					Controller.Instance.Vibra(5);
					GestoreSuoni.Instance.Play(suono,1,0.08f,1,(int)GestoreSuoni.Canale.SoundFx,true);
				}

				// Verifico se il punto del touch è sopra il collider e in tal caso uso la forza sulla bilancia
				if(myCollider2D == Physics2D.OverlapPoint(touch2DPos)){
					// tocchi takes the whole touch count once any touch is on the collider. Three
					// fingers with one of them on the wheel give 3, which is 135°.
					tocchi = Input.touchCount;
				}
			}
			// Se non ho toccati ripristino il valore a 0
		} else if(tocchi != 0){
			tocchi = 0;
		}

		// Each touch is worth 45°. realZ eases towards that angle at velocita.
		desiredZ = 45 * tocchi;
		realZ = Mathf.Lerp(realZ, desiredZ, Time.deltaTime * velocita);

		ruota.localEulerAngles = new Vector3(ruota.localEulerAngles.x,ruota.localEulerAngles.y,realZ);
	}
}

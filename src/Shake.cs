using UnityEngine;

public class Shake : MonoBehaviour {

	public Rigidbody[] rigid;

	public float tempoShake = 0.5f;
	public float potenzaShake = 10;

	public void Scuoti() {

		//Immettiamo una forza in tutti i rigidbody presenti dentro l'array di rigidbody
		for (int i = 0; i < rigid.Length; i++) {
			// Random direction in the xy plane; each axis is scaled by potenzaShake, so the speed
			// can reach about 1.41 * potenzaShake.
			if (rigid [i] != null)
				rigid [i].velocity = new Vector3 (Random.Range (-1f, 1f), Random.Range (-1f, 1f), 0f) * potenzaShake;
		}

	}

	public void SetRigidbody(Rigidbody[] myRigid){
		
		rigid = new Rigidbody[myRigid.Length];
		rigid = myRigid;
	
	}

	public void SetRigidbody(GameObject[] oggetti){
		
		rigid = new Rigidbody[oggetti.Length];
		for (int i = 0; i < oggetti.Length; i++) {
			// Objects without a Rigidbody leave a null entry in the array, which Scuoti skips.
			rigid [i] = oggetti [i].GetComponent<Rigidbody>();
		}

	}
}

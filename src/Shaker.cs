/*
 * Every tempo seconds, moves the object to a random offset within plus or minus raggio on each
 * axis around its starting position, so the jitter never drifts.
 */
using UnityEngine;

public class Shaker : MonoBehaviour {

	float timer;
	public float tempo = 0.1f;

	public Vector3 raggio;
	
	Transform trans;
	Vector3 posizioneIniziale;

	void Start () {
		trans = GetComponent<Transform> ();
		posizioneIniziale = trans.position;
	}

	void Update () {
		timer += Time.deltaTime;
		if(timer >= tempo){
			trans.position = posizioneIniziale + new Vector3(Random.Range(-raggio.x, raggio.x), Random.Range(-raggio.y, raggio.y), Random.Range(-raggio.z, raggio.z));
			timer = 0;
		}
	}
}

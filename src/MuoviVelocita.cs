using UnityEngine;

public class MuoviVelocita : MonoBehaviour
{
	public Vector3 velocita; //QUANTO DEVE ANDARE O QUANTO VELOCE (PIù PICCOLO + VELOCE)
	public float tempo = 1;

	//PER NON TOCCARE
	private Vector3 _startPosition;

	void Start()
	{
		_startPosition = this.transform.position;
	}

	void Update()
	{
		// Same as Muovi but with amplitude velocita*tempo, e.g. x 2 and tempo 0.5 give ±1. tempo
		// does not change the 2π-second period.
		this.transform.position = _startPosition + new Vector3(Mathf.Sin(Time.time) * velocita.x * tempo, Mathf.Sin(Time.time) * velocita.y * tempo, Mathf.Sin(Time.time) * velocita.z * tempo);
	}
}

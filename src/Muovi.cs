/*
 * Swings the object around its Start position along velocita; a sine of game time gives amplitude
 * velocita and a period near 6.28 seconds.
 */
using UnityEngine;

public class Muovi : MonoBehaviour
{
	public Vector3 velocita;

	//PER NON TOCCARE
	private Vector3 _startPosition;

	void Start()
	{
		_startPosition = this.transform.position;
	}

	void Update()
	{
		this.transform.position = _startPosition + new Vector3(Mathf.Sin(Time.time) * velocita.x, Mathf.Sin(Time.time) * velocita.y, Mathf.Sin(Time.time) * velocita.z);
	}
}

/*
 * Each frame moves figlio a deltaTime * velocita fraction of the way toward this object's
 * position.
 */
using UnityEngine;

public class SeguiDistanza : MonoBehaviour
{
	private Transform trans;
	public Transform figlio;
	public float velocita;

	private void Awake()
	{
		trans = GetComponent<Transform>();
	}

	private void Update()
	{
		figlio.position = Vector3.Lerp(figlio.position, trans.position, Time.deltaTime * velocita);
	}
}

/*
 * Each late frame, turns this object so one chosen local axis lies on the line from the target to
 * it, pointing away from the target, or toward it when invertiAsse is set.
 */
using UnityEngine;

public class LookAt : MonoBehaviour
{
	//PETIZIONI E CONTATTI
	public Transform target;
	public Asse asseLocalUp = Asse.z;
	public bool invertiAsse;

	[Header("Assi bloccate")]
	public bool x;
	public bool y;
	public bool z;
	private Transform myTrans;

	//START
	void Start()
	{
		myTrans = GetComponent<Transform>(); //Contatto
	}

	void LateUpdate()
	{
		Vector3 target = this.target.position;

		// Locked axes take this object's own coordinate, so that part of the offset becomes zero
		// and the turn stays in a plane.
		if (x)
			target.x = myTrans.position.x;

		if (y)
			target.y = myTrans.position.y;

		if (z)
			target.z = myTrans.position.z;

		//ORIENTAMENTO IN BASE ALLA POSIZIONE DEL TARGET
		if (asseLocalUp == Asse.y)
		{
			myTrans.up = myTrans.position - target;

			if (invertiAsse)
			{
				myTrans.up *= -1;
			}
		}

		if (asseLocalUp == Asse.x)
		{
			myTrans.right = myTrans.position - target;

			if (invertiAsse)
			{
				myTrans.right *= -1;
			}
		}

		if (asseLocalUp == Asse.z)
		{
			myTrans.forward = myTrans.position - target;

			if (invertiAsse)
			{
				myTrans.forward *= -1;
			}
		}
	}
}

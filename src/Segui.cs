using UnityEngine;

public class Segui : MonoBehaviour
{
	public Transform target;			// The target object to follow
	public float velocitaFollow;

	private Vector3 offset;				// The initial offset from the target
	private Transform myTrans;

	private void Start()
	{
		myTrans = GetComponent<Transform>();
		// The offset is fixed at Start, so the follower keeps that placement relative to the
		// target.
		offset = myTrans.position - target.position;
	}

	private void LateUpdate()
	{
		// A speed of 0 means a rigid follow. Otherwise the follower eases in by deltaTime *
		// velocitaFollow.
		if (velocitaFollow == 0) {
			myTrans.position = target.position + offset;
		}
		else {
			myTrans.position = Vector3.Lerp(myTrans.position, target.position + offset, Time.deltaTime * velocitaFollow);
		}
	}
}

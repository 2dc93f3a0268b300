/*
 * Every frame, casts a ray from the first touch, or from the mouse while its button is involved.
 * While the first hit on layerMask within 100 units is this object, onKeep is invoked, but only if
 * it has persistent listeners.
 */
using UnityEngine;
using UnityEngine.Events;

public class SimpleOnKeep : MonoBehaviour {

	public LayerMask layerMask;
	public UnityEvent onKeep;
	public bool isOnGameObject;

	Transform myTrans;
	Camera teleCamera;

	void Start () {
		teleCamera = Camera.main;
		myTrans = transform;
	}
	
	void Update () {
		Ray ray = teleCamera.ScreenPointToRay (GetPointerScreenPosition ());
		RaycastHit hit = new RaycastHit ();

		if (Physics.Raycast (ray, out hit, 100, layerMask.value)) {
			if (hit.transform == myTrans && onKeep.GetPersistentEventCount () > 0) {
				onKeep.Invoke ();
			}
		}
		
	}

	Vector3 GetPointerScreenPosition () {
		if (Input.touchCount > 0) {
			return Input.GetTouch (0).position;
		}
		if (Input.GetMouseButton (0) || Input.GetMouseButtonUp (0) || Input.GetMouseButtonDown (0)) {
			return Input.mousePosition;
		}

		// With no touch and no mouse button, the ray is still cast, from the screen origin.
		return Vector3.zero;
	}

}

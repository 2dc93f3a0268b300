using UnityEngine;
using System.Collections;

/// <summary>
/// One kinematic dragger with a SpringJoint per allowed finger. A touched non-kinematic body is
/// connected and pulled toward its dragger.
/// </summary>
public class MultiDragRigidbody3D : MonoBehaviour
{
	//PETIZIONI E CONTATTII
	public LayerMask layerMask;

	public int maxTouch = 2; //MEX TOCCHI SCHERMO
	public float distance = 0.2f; //RADIO ATTORNO AL TARGET
	public float dampingRatio = 1f; //SMORZAMENTO
	public float frequency = 1.8f; //OSCILLAZIONI
	public float linearDrag = 1f; //VELOCITà SPOSTAMENTO
	public float angularDrag = 5f; //VELOCITà ROTAZIONE
	public bool centerOfMass; //VISIONE TARGET

	private SpringJoint[] springJoints; //VARIABILE RIGIDBODIES (tante quanto sono appunto i tocchi consentiti) 
	private Camera teleCamera; //PER SPARARE IL RAYCOST

	//START
	void Start()
	{
		teleCamera = Camera.main;

		// springJoints is indexed by fingerId, so only fingerIds 0 to maxTouch-1 can drag.
		springJoints = new SpringJoint[maxTouch];
		for (int i = 0; i < maxTouch; i++)
		{
			GameObject dragger = new GameObject("Dragger" + (i + 1));
			dragger.transform.parent = transform;
			Rigidbody rigidbody = dragger.AddComponent<Rigidbody>();

			springJoints[i] = dragger.AddComponent<SpringJoint>();
			// Kinematic, so the dragger moves only by having its position set and physics never
			// pushes it.
			rigidbody.isKinematic = true;
		}
	}

	//UPDATE
	void Update()
	{
		//Se ci sono tocchi
		if (Input.touchCount > 0)
		{
			//ciclo per i vari tocchi
			for (int i = 0; i < Input.touchCount; i++)
			{
				//verifico se il tocco non supera il max consentito
				int id = Input.touches[i].fingerId;
				if (id < maxTouch)
				{
					//verifico se il tocco è in FASE.INIZIO
					if (Input.touches[i].phase == TouchPhase.Began)
					{
						//verifico se il dito con il quale ho effettuato il tocco ha colpito un oggetto
						Ray ray = teleCamera.ScreenPointToRay(Input.touches[i].position);
						// On a miss hit stays default with a null rigidbody, and the check below
						// skips it.
						Physics.Raycast(ray, out RaycastHit hit, 20, layerMask);

						if (hit.rigidbody != null && !hit.rigidbody.isKinematic)
						{
							//Creo dell'oggetto
							springJoints[id].transform.position = hit.point;
							springJoints[id].connectedBody = hit.rigidbody;

							// connectedAnchor is in the body's local space. The hit point is
							// converted so the grip stays where the finger touched.
							if (centerOfMass)
								springJoints[id].connectedAnchor = hit.rigidbody.centerOfMass;
							else
								springJoints[id].connectedAnchor = hit.transform.InverseTransformPoint(hit.point);

							//Effettuo calcolo distanza
							float length = hit.distance;

							//Facciamo il drag dell'oggetto
							StartCoroutine(DragObject(id, length));
						}
					}
				}
			}
		}
	}

	IEnumerator DragObject(int Id, float length)
	{
		// The body's drag values are saved here and restored when the finger lifts.
		float oldDrag = springJoints[Id].connectedBody.drag;
		float oldAngularDrag = springJoints[Id].connectedBody.angularDrag;
		// Equal min and max make the joint hold a fixed 0.2 separation by default.
		springJoints[Id].maxDistance = distance;
		springJoints[Id].minDistance = distance;
		springJoints[Id].damper = dampingRatio;
		springJoints[Id].spring = frequency;
		springJoints[Id].connectedBody.drag = linearDrag;
		springJoints[Id].connectedBody.angularDrag = angularDrag;

		// Runs once per frame until this fingerId is no longer among the touches.
		while (true)
		{
			bool touchExists = false;

			foreach (Touch touch in Input.touches)
			{
				if (touch.fingerId == Id)
				{
					touchExists = true;
					Ray ray = teleCamera.ScreenPointToRay(touch.position);
					springJoints[Id].transform.position = ray.GetPoint(length);
				}
			}

			if (touchExists)
				yield return null;
			else
				break;
		}

		// Guards against the connected body having been destroyed during the drag.
		if (springJoints[Id].connectedBody)
		{
			springJoints[Id].connectedBody.drag = oldDrag;
			springJoints[Id].connectedBody.angularDrag = oldAngularDrag;
			springJoints[Id].connectedBody = null;
		}
	}
}

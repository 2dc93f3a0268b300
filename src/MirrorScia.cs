using UnityEngine;

public class MirrorScia : MonoBehaviour //script solo da aggiungere sul prefab di tocco
{
	public bool parent;
	public Transform target; //Movimento da copiare
	public TrailRenderer trail;

	// Update is called once per frame
	void Update()
	{
		// When parent is false, target must be set. Each frame this copies target's position with
		// x negated, e.g. (2, 1, 5) becomes (-2, 1, 5).
		if (!parent)
			transform.position = new Vector3(-target.position.x, target.position.y, target.position.z);
	}
}

using UnityEngine;

public class TrailScript : MonoBehaviour {

	// Use this for initialization
	void Start () {
		TrailRenderer tr = GetComponent<TrailRenderer> ();
		// Requires a TrailRenderer on the same object and a sorting layer named "Top".
		tr.sortingLayerName = "Top";
	}

}

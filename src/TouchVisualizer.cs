/*
 * Draws a marker at each touch, or at the mouse while the left button is held, using ten pooled
 * copies of prefabTocco; each frame hides all markers, then places one per touch.
 */
using UnityEngine;

public class TouchVisualizer : MonoBehaviour {

	public GameObject prefabTocco;
	GameObject[] tocchiObj ;
	Camera telecamera;
	// Use this for initialization
	void Start () {
		telecamera = Camera.main;
		tocchiObj = new GameObject[10];
		prefabTocco.SetActive (true);
		for (int i=0;i<10;i++) {
			tocchiObj[i]=Instantiate(prefabTocco,Vector3.zero,Quaternion.identity);
			tocchiObj [i].SetActive (false);
		}
		// The template is hidden after cloning so it never shows as an extra marker.
		prefabTocco.SetActive (false);
	
	}
	
	// Update is called once per frame
	void Update () {
		for (int i=0;i<10;i++) {
			tocchiObj [i].SetActive (false);
		}
		if (Input.touchCount>0)
		{
			for (int i=0;i<Input.touchCount;i++)
			{
				Touch touch = Input.touches[i];
				tocchiObj [i].SetActive (true);
				Vector3 posizionePunto=telecamera.ScreenToWorldPoint(touch.position);
				// Places the marker 0.1 past the near clip distance along world z from the camera.
				posizionePunto.z=telecamera.transform.position.z+telecamera.nearClipPlane+0.1f;
				tocchiObj [i].transform.position=posizionePunto;
			}
		}else if(Input.GetMouseButton(0))
		{
			tocchiObj [0].SetActive (true);
			Vector3 posizionePunto=telecamera.ScreenToWorldPoint(Input.mousePosition);
			posizionePunto.z=telecamera.transform.position.z+telecamera.nearClipPlane+0.1f;
			tocchiObj [0].transform.position=posizionePunto;
		}
	
	}
}

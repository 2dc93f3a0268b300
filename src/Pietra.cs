/*
 * Gives a stone its type and owning SassiZen, then sets its collider and render meshes from that
 * controller's arrays at index numSasso.
 */
using UnityEngine;


public class Pietra : MonoBehaviour {

	public Rigidbody myRigid;
	public int tipoPietra;
	public SassiZen controllerSassi;
	public Touchable scriptTocco;
	public MeshFilter meshFilter;
	public MeshCollider meshCollider;

	public void CreaSasso(int numSasso, SassiZen creatore = null){
		tipoPietra = numSasso;
		controllerSassi = creatore;
		// numSasso must be a valid index in both colliderSassi and meshSassi.
		meshCollider.sharedMesh = controllerSassi.colliderSassi[numSasso];
		meshFilter.sharedMesh = controllerSassi.meshSassi[numSasso];
	}	
}

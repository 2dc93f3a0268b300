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
		// Meshes are read from the current controllerSassi before it is replaced by creatore, so
		// the order matters; a null creatore clears it.
		meshCollider.sharedMesh = controllerSassi.colliderSassi[numSasso];
		meshFilter.sharedMesh = controllerSassi.meshSassi[numSasso];
		controllerSassi = creatore;
	}	
}

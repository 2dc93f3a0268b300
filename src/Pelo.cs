/*
 * While any trigger stays in contact, turns mesh to face tocco, unless their horizontal offset is
 * 0.01 or less.
 */
using UnityEngine;


public class Pelo : MonoBehaviour {

	public Transform mesh;
	public Transform tocco;
	public SpriteRenderer spriteRend;

	public void CambiaColore(Color col){
		spriteRend.color = col;
	}

	void OnTriggerStay2D(Collider2D other) {
		if(Mathf.Abs((tocco.position - mesh.position).x) > 0.01f){
			mesh.rotation = Quaternion.LookRotation(tocco.position - mesh.position);
		}
	}
}

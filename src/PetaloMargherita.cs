/*
 * Handles one daisy petal. A new touch on its collider pulls it off: Strappa is called, gravity
 * turns on, the petal is sent behind other sprites and the device vibrates. Entering any trigger
 * marks the petal's slot in gestoreMargherita.visibili as false.
 */
using UnityEngine;

public class PetaloMargherita : MonoBehaviour {
	public int indice;
	public GestoreMargherita gestoreMargherita;
	public float gravita;
	Collider2D col;
	Rigidbody2D rigid;

	// Use this for initialization
	void Start () {
		col = GetComponent<Collider2D>();
		rigid = GetComponent<Rigidbody2D>();
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		// Any trigger does this; the other collider is not checked.
		gestoreMargherita.visibili[indice] = false;
	}
	
	void Update(){
		if(Input.touchCount > 0){
			for (int i = 0; i < Input.touchCount; i++) {
				if(Input.GetTouch(i).phase == TouchPhase.Began){
					var posTocco = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);
					Vector2 pos = new Vector2(posTocco.x,posTocco.y);
					// A gravityScale of 0 means the petal is still attached, so each petal can be
					// pulled only once.
					if(col == Physics2D.OverlapPoint(pos) && rigid.gravityScale == 0){
						gestoreMargherita.Strappa();
						rigid.gravityScale = gravita;
						GetComponent<SpriteRenderer>().sortingOrder = -1;
						Singleton<Controller>.Instance.Vibra(7);
					}
				}
				// Any touch ending while the petal is falling removes its drag and sets gravity to
				// gravita again.
				if(Input.GetTouch(i).phase == TouchPhase.Ended && rigid.gravityScale != 0){
					rigid.drag = 0; rigid.gravityScale = gravita;
				}	
			}
		}
	}	
}

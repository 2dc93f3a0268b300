/*
 * Deforms a spinning vessel by touch: collider i drives the blend-shape pair 2i and 2i+1 in
 * blendShapes, horizontal drag shifts weight within that pair, and vertical drag moves the
 * collider container and mesh together in y. Toccato selects the collider and sets
 * colliderPremuto, Premuto acts only while that flag is set, and Lasciato clears it. Update pushes
 * blendShapes into the renderer every frame and spins vaso.
 */
using UnityEngine;

public class Pottery : MonoBehaviour
{
	public enum TipoTocco { Fermo, Shrink, Expand }

	// references
	public Transform vaso;
	public Transform meshVaso;
	public Transform containerCollider;

	// impostazioni
	public float scalaColliderIniziale = 1.25f;
	public float dampingDeformazione = 100;
	public float modificatoreSuGiu = 100;
	public float maxDeformazione = 50;
	public float modificatoreShrink = 1;
	public float velocitaRotazione;
	public float colliderScala = 0.02f;

	// stato
	public SkinnedMeshRenderer mesh;
	public float[] blendShapes;
	public Transform[] colliders;
	public int indiceCollider;
	public int indiceBlendShape;
	public bool colliderPremuto;
	private TipoTocco tipoTocco;
	private int blendShapeCount;

	private void Start()
	{
		// Update and ClampaVaso index blendShapes up to this count, so the array must be at least
		// this long.
		blendShapeCount = mesh.sharedMesh.blendShapeCount;
	}

	private void Update()
	{
		for (int i = 0; i < blendShapeCount; i++) {
			mesh.SetBlendShapeWeight(i, blendShapes[i]);
		}

		vaso.Rotate(Vector3.up * velocitaRotazione * Time.deltaTime);
	}

	public void Toccato(Tocco tocco)
	{
		// With no match, indiceCollider keeps its previous value, so the previously touched pair
		// stays selected.
		for (int i = 0; i < colliders.Length; i++) {
			if (colliders[i] != null && tocco.gameObjectTocco == colliders[i].gameObject) {
				indiceCollider = i;
				colliderPremuto = true;
				break;
			}
		}

		indiceBlendShape = indiceCollider * 2;
	}

	public void Lasciato(Tocco tocco)
	{
		colliderPremuto = false;
	}

	public void Premuto(Tocco tocco)
	{
		if (!colliderPremuto) {
			return;
		}

		float deltaTime = Time.deltaTime;

		float deltaY = tocco.deltaWorld.y;
		// Both transforms move by the same frame-scaled amount and are then clamped to y between
		// -2.5 and 0.
		containerCollider.position += Vector3.up * deltaY * deltaTime * modificatoreSuGiu;
		meshVaso.position += Vector3.up * deltaY * deltaTime * modificatoreSuGiu;

		if (containerCollider.position.y >= 0) {
			containerCollider.position = new Vector3(containerCollider.position.x, 0, containerCollider.position.z);
		}
		if (meshVaso.position.y >= 0) {
			meshVaso.position = new Vector3(meshVaso.position.x, 0, meshVaso.position.z);
		}
		if (containerCollider.position.y <= -2.5) {
			containerCollider.position = new Vector3(containerCollider.position.x, -2.5f, containerCollider.position.z);
		}
		if (meshVaso.position.y <= -2.5) {
			meshVaso.position = new Vector3(meshVaso.position.x, -2.5f, meshVaso.position.z);
		}

		// Flipped on the left half so outward motion is positive on both sides, e.g. x = -1 with
		// delta -0.2 gives 0.2.
		float deltaX = tocco.deltaWorld.x;
		if (tocco.posizioneWorld.x < 0) {
			deltaX *= -1;
		}

		if ((tocco.posizioneWorld.x > 0 && tocco.deltaWorld.x > 0) || (tocco.posizioneWorld.x <= 0 && tocco.deltaWorld.x < 0)) {
			tipoTocco = TipoTocco.Expand;
		}
		else if ((tocco.posizioneWorld.x > 0 && tocco.deltaWorld.x < 0) || (tocco.posizioneWorld.x <= 0 && tocco.deltaWorld.x > 0)) {
			tipoTocco = TipoTocco.Shrink;
		}
		else {
			tipoTocco = TipoTocco.Fermo;
		}

		// Expand drains weight 2i before growing 2i+1; Shrink drains 2i+1 before growing 2i, the
		// subtraction adding because deltaX is negative there.
		if (tipoTocco == TipoTocco.Expand) {
			if (blendShapes[indiceBlendShape] <= 0) {
				blendShapes[indiceBlendShape + 1] += deltaX * dampingDeformazione * deltaTime;
			}
			else {
				blendShapes[indiceBlendShape] -= deltaX * dampingDeformazione * modificatoreShrink * deltaTime;
			}
		}
		else if (tipoTocco == TipoTocco.Shrink) {
			if (blendShapes[indiceBlendShape + 1] <= 0) {
				blendShapes[indiceBlendShape] -= deltaX * dampingDeformazione * deltaTime * modificatoreShrink;
			}
			else {
				blendShapes[indiceBlendShape + 1] += deltaX * dampingDeformazione * deltaTime;
			}
		}

		ClampaVaso();

		// Width tracks the expansion weight: 1.25 + 50 * 0.02 = 2.25, clamped to 1..3, while
		// height stays 3.
		colliders[indiceCollider].localScale = new Vector3(
			Mathf.Clamp(scalaColliderIniziale + (blendShapes[indiceBlendShape + 1] * colliderScala), 1, 3),
			3,
			Mathf.Clamp(scalaColliderIniziale + (blendShapes[indiceBlendShape + 1] * colliderScala), 1, 3));
	}

	private void ClampaVaso()
	{
		for (int i = 0; i < blendShapeCount; i++) {
			blendShapes[i] = Mathf.Clamp(blendShapes[i], 0, maxDeformazione);
		}
	}
}

/*
 * Gives each rubber ball a random colour at start and, on impacts harder than sogliaRumore, plays
 * a random clip from suoni and triggers a controller vibration.
 */
using UnityEngine;

public class PallaGommosa : MonoBehaviour
{

	public AudioClip[] suoni;
	public float sogliaRumore;
	public Color[] colori;
	Material material;

	void Start()
	{
		// The integer overload of Random.Range excludes its upper bound, so this picks a valid
		// index into colori.
		int numRandom = Random.Range(0, colori.Length);
		// Reading .material gives this renderer its own material instance, so the tint affects
		// only this ball.
		material = GetComponent<SkinnedMeshRenderer>().material;
		material.SetColor("_Color", colori[numRandom]);

	}

	void Update()
	{

	}

	void OnCollisionEnter(Collision collision)
	{

		if (collision.relativeVelocity.magnitude > sogliaRumore)
		{
			// The impact speed is divided by 5 before being handed to Play; for example, a 10 unit
			// impact passes 2.
			var relVelocity = collision.relativeVelocity.magnitude / 5f;
			Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0, suoni.Length)], 1f, 0.28f, relVelocity, Random.Range(0, 1), false);
			Singleton<Controller>.Instance.Vibra(3);
		}
	}
}

/*
 * On collisions faster than sogliaRumore plays a random clip at volume speed / 5 (speed 2.5 gives
 * 0.5) and vibrates unless noVibrazione is set.
 */
using UnityEngine;

public class Rumore3D : MonoBehaviour
{
	public AudioClip[] suoni;
	public float sogliaRumore;
	public bool noVibrazione;

	private void OnCollisionEnter(Collision collision)
	{
		if (collision.relativeVelocity.magnitude > sogliaRumore) {
			float vol = collision.relativeVelocity.magnitude / 5;
			Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0, suoni.Length)], 1, 0.28f, vol, (int)GestoreSuoni.Canale.SoundFx, false);

			if (!noVibrazione) {
				Singleton<Controller>.Instance.Vibra(7);
			}
		}
	}
}

/*
 * Drives a punching bag by applying torque to two rigidbodies and counts the punches. Every hit
 * goes through ColpoSfx, which starts a cooldown that Update ends after tempoTraColpi seconds;
 * only the swipe entry points check it, and they also reject a touch at the same screen position
 * as the last hit.
 */
using System.Collections;
using UnityEngine;

public class SaccoBoxe : MonoBehaviour
{
	public float potenzaPugno = 100;
	public float tempoTraColpi;
	private float timerColpi;
	private bool canHit;
	public float tempoHit;
	public Rigidbody asta;
	public Rigidbody astaX;
	public Transform particellaTransform;
	public ParticleSystem particellaTransformSystem;
	public AudioClip suonoPugno;
	public Vector3 previousToccoPosition;
	public TextMesh scrittaPugni;
	private int numPugni;

	private void Update()
	{
		if (timerColpi < tempoTraColpi) {
			timerColpi += Time.deltaTime;
		}
		else {
			canHit = true;
		}
	}

	public void Resetta()
	{
		canHit = true;
	}

	public void ColpitoDestraSwipe(Tocco tocco)
	{
		if (canHit & previousToccoPosition != tocco.posizione) {
			ColpitoDestra(tocco);
		}
	}

	public void ColpitoSinistraSwipe(Tocco tocco)
	{
		if (canHit && previousToccoPosition != tocco.posizione) {
			ColpitoSinistra(tocco);
		}
	}

	public void ColpitoCentro(Tocco tocco)
	{
		astaX.AddTorque(potenzaPugno, 0, 0);
		asta.AddTorque(0, 0, Random.Range(-50, 50f));
		ColpoSfx(tocco);
	}

	public void ColpitoDestra(Tocco tocco)
	{
		// With potenzaPugno 100 this adds 50 on x and 75 to 125 on z; ColpitoSinistra mirrors z to
		// -125 to -75.
		asta.AddTorque(potenzaPugno / 2, 0, potenzaPugno + Random.Range(-potenzaPugno / 4, potenzaPugno / 4));
		ColpoSfx(tocco);
	}

	public void ColpitoSinistra(Tocco tocco)
	{
		asta.AddTorque(potenzaPugno / 2, 0, -potenzaPugno + Random.Range(-potenzaPugno / 4, potenzaPugno / 4));
		ColpoSfx(tocco);
	}

	public void ColpoSfx(Tocco tocco)
	{
		canHit = false;
		timerColpi = 0;
		previousToccoPosition = tocco.posizione;

		particellaTransform.position = tocco.posizioneWorld;
		Singleton<GestoreSuoni>.Instance.Play(suonoPugno, 1, 0.2f, 0.8f, (int)GestoreSuoni.Canale.SoundFx, false);
		particellaTransformSystem.Play();

		numPugni++;
		scrittaPugni.text = numPugni.ToString();

		Singleton<Controller>.Instance.Vibra(7);
	}

	private IEnumerator Hit()
	{
		Time.timeScale = 0;
		// A realtime wait is needed because scaled waits would never finish while timeScale is 0.
		yield return new WaitForSecondsRealtime(tempoHit);
		Time.timeScale = 1;
	}
}

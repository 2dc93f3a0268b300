/*
 * Detects shakes by comparing each accelerometer reading with a slowly trailing low-pass copy of
 * it. When the squared gap reaches the squared threshold, Shake fires callbackShake and restarts a
 * timer. If the detections stop for tempoPrimaDiConsiderareConclusoLoShake seconds,
 * callbackFineShake fires once.
 */
using UnityEngine;
using UnityEngine.Events;
/// <summary>
/// Implementation of the shake detection algorithm from a Unity3d Forum post.
/// https://forum.unity3d.com/threads/how-do-i-detect-shaking-dragging.348005/#post-3172198
/// </summary>
public class ShakeTrigger : MonoBehaviour {

	public UnityEvent callbackShake;
	public UnityEvent callbackFineShake;
	public float tempoPrimaDiConsiderareConclusoLoShake = 0.7f;
	float timerShake;
	bool hasShaken;

	[Header("Adjust threshold")]
	public float accelerometerUpdateInterval = 1.0f / 60.0f;
	public float lowPassKernelWidthInSeconds = 1f;
	public float shakeDetectionThreshold = 2f;
	float lowPassFilterFactor;

	Vector3 deltaAcceleration;

	Vector3 acceleration;
	Vector3 lowPassValue;

	void Start () {
		// For example, 1/60 divided by 1 second is about 0.0167, which is the fraction of the gap
		// closed per frame.
		lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
		// Squaring the threshold lets Update compare it with sqrMagnitude directly. Start must
		// therefore run only once.
		shakeDetectionThreshold *= shakeDetectionThreshold;
		lowPassValue = Input.acceleration;
	}

	void Update () {
		acceleration = Input.acceleration;
		lowPassValue = Vector3.Lerp (lowPassValue, acceleration, lowPassFilterFactor);
		deltaAcceleration = acceleration - lowPassValue;

		if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold) {
			Shake ();
		}

		if (hasShaken) {
			// Unscaled time keeps the end detection working even when timeScale is 0.
			timerShake += Time.unscaledDeltaTime;
			if (timerShake > tempoPrimaDiConsiderareConclusoLoShake) {
				FineShake ();
			}
		}

	}

	public void Shake() {
		callbackShake.Invoke ();

		hasShaken = true;
		timerShake = 0;
	}

	public void FineShake() {
		callbackFineShake.Invoke ();
		hasShaken = false;
	}
}

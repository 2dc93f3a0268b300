/*
 * Runs a magic-ball toy. Update low-pass filters the accelerometer and treats a large deviation as
 * a shake. A shake jitters the camera, vibrates and turns the rattle sound up for a 0.4 second
 * window. When the window ends, the camera tweens home. If no fade is running and no answer is
 * shown, CoroutineRisposta then picks an answer and fades spriteRisposta out. A new shake while an
 * answer is showing runs CoroutineRispostaOffusca to fade the sprite back in. isPlaying keeps the
 * two fades from starting on top of each other.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MagicBall : MonoBehaviour
{
    [TextArea]
    public string[] risposte;

    public TextMesh scrittaRisposta;
    public AudioSource suonoCassa;
    public Transform telecamera;
    public float potenzaShake = 0.1f;
    public bool hasShaked;
    public bool isShaking;
    float timerShaking;

    public float velocitaFadeOut = 2;
    public AudioClip suonoAppari;
    public GameObject scrittaTutorial;
    public Transform pernoDelPerno;
    public bool rispostaRivelata = false;
    public bool isPlaying;
    public SpriteRenderer spriteRisposta;

    // Accelerometer values
    public float accelerometerUpdateInterval = 1.0f / 60.0f;
    // The greater the value of LowPassKernelWidthInSeconds, the slower the
    // filtered value will converge towards current input sample (and vice versa).
    public float lowPassKernelWidthInSeconds = 1.0f;
    // This next parameter is initialized to 2.0.
    public float shakeDetectionThreshold = 2.0f;
    private float lowPassFilterFactor;

    private Vector3 deltaAcceleration;
    private Vector3 acceleration;
    private Vector3 lowPassValue;

    void Start()
    {
        // With the defaults, 1/60 divided by 1 second gives about 0.0167, so the filtered value
        // follows the input slowly.
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        // The threshold is squared once here so Update can compare it with sqrMagnitude. A
        // threshold of 2 becomes 4.
        shakeDetectionThreshold *= shakeDetectionThreshold;
        lowPassValue = Input.acceleration;
    }

    void Update()
    {
        acceleration = Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        // Subtracting the slow average leaves only sudden motion, so steady tilt such as gravity
        // drops out.
        deltaAcceleration = acceleration - lowPassValue;
        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            if (!isPlaying && rispostaRivelata)
            {
                StartCoroutine(CoroutineRispostaOffusca());
            }

            hasShaked = true;
            if (scrittaTutorial.activeSelf) { scrittaTutorial.SetActive(false); }
            telecamera.localPosition = new Vector3(Random.Range(-potenzaShake, potenzaShake), Random.Range(-potenzaShake, potenzaShake), telecamera.localPosition.z);
            // Every frame above the threshold restarts the 0.4 second window, so isShaking stays
            // true while the shaking goes on.
            timerShaking = .4f;
            Singleton<Controller>.Instance.Vibra(8);
            suonoCassa.volume = 1;
        }

        timerShaking -= Time.deltaTime;
        isShaking = (timerShaking >= 0);

        // Clearing hasShaked below makes this block run once per shake, on the first frame after
        // the window ends.
        if (!isShaking && hasShaked && hasShaked)
        {
            Debug.Log("StopShaking");
            LeanTween.move(telecamera.gameObject, Vector3.zero, 1f);
            if (!isPlaying)
            {
                Debug.Log("Shaked");

                if (!rispostaRivelata) { StartCoroutine(CoroutineRisposta()); }
            }
            suonoCassa.volume = 0;
            hasShaked = false;
        }
    }

    public IEnumerator CoroutineRisposta()
    {
        isPlaying = true;
        pernoDelPerno.localEulerAngles = new Vector3(0, 0, Random.Range(-45f, 45f));
        Singleton<GestoreSuoni>.Instance.Play(suonoAppari, 1, .1f, .02f);
        scrittaRisposta.text = risposte[Random.Range(0, risposte.Length)];
        // Lowers alpha by velocitaFadeOut per second until it drops below zero. At 2, a fade from
        // full takes about half a second.
        while (spriteRisposta.color.a >= 0)
        {
            spriteRisposta.color = new Color(spriteRisposta.color.r, spriteRisposta.color.g, spriteRisposta.color.b, spriteRisposta.color.a - Time.deltaTime * velocitaFadeOut);
            yield return 0;
        }
        isPlaying = false;
        rispostaRivelata = true;
    }

    public IEnumerator CoroutineRispostaOffusca()
    {
        isPlaying = true;
        // Fades back in three times faster than the reveal. At 2, going from zero to full takes
        // about a sixth of a second.
        while (spriteRisposta.color.a <= 1)
        {
            spriteRisposta.color = new Color(spriteRisposta.color.r, spriteRisposta.color.g, spriteRisposta.color.b, spriteRisposta.color.a + Time.deltaTime * velocitaFadeOut * 3);
            yield return 0;
        }
        isPlaying = false;
        rispostaRivelata = false;
    }
}

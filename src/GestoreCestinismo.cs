/*
 * Scores when an object tagged Player enters this trigger, then after half a second moves the cup
 * to the next preset pose and returns the ball to its start. Update also detects device shakes by
 * comparing each accelerometer reading with a low-passed average, and kicks the ball in a random
 * direction in the xy plane when the gap is large enough.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GestoreCestinismo : MonoBehaviour
{
    public bool canScore = true;

    public TextMesh scritta;
    public int buche;

    public AudioClip suonoVittoria;
    public int posCasuale;
    public Transform[] posizioni;
    public Transform bicchiere;
    public Transform pallina;
    public Transform posPallinaIniziale;
    public float potenzaShake;

    public float accelerometerUpdateInterval = 1.0f / 60.0f;
    public float lowPassKernelWidthInSeconds = 1.0f;
    public float shakeDetectionThreshold = 2.0f;

    float lowPassFilterFactor;
    Vector3 deltaAcceleration;
    Vector3 acceleration;
    Vector3 lowPassValue;
    // Start is called before the first frame update
    void Start()
    {
        // Blend weight per frame: with the defaults (1/60)/1 ≈ 0.0167, so the average follows slow
        // tilt and ignores quick jolts.
        lowPassFilterFactor = accelerometerUpdateInterval / lowPassKernelWidthInSeconds;
        // Squared once so Update can compare against sqrMagnitude; running Start again would
        // square it a second time.
        shakeDetectionThreshold *= shakeDetectionThreshold;
        lowPassValue = Input.acceleration;
    }

    private void OnTriggerEnter(Collider other)
    {
        if (canScore && other.CompareTag("Player"))
            Buca();
    }

    void Buca()
    {
        buche++;
        scritta.text = "" + buche;
        // Blocks further scoring until Vittoria has moved the cup and ball.
        canScore = false;

        StartCoroutine(Vittoria());


    }

    IEnumerator Vittoria()
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoVittoria, 1f, 0f, 1f, (int)GestoreSuoni.Canale.Evento, false);
        yield return new WaitForSeconds(.5f);
        // Cycles through the poses in order and wraps to 0 after the last.
        posCasuale += 1;
        if (posCasuale >= posizioni.Length)
            posCasuale = 0;
        bicchiere.position = posizioni[posCasuale].position;
        bicchiere.rotation = posizioni[posCasuale].rotation;
        pallina.position = posPallinaIniziale.position;
        pallina.gameObject.GetComponent<Rigidbody>().velocity = Vector3.zero;
        canScore = true;
    }
    // Update is called once per frame
    void Update()
    {
        acceleration = Input.acceleration;
        lowPassValue = Vector3.Lerp(lowPassValue, acceleration, lowPassFilterFactor);
        // The gap between this reading and the smoothed average is the sudden part of the motion.
        deltaAcceleration = acceleration - lowPassValue;

        if (deltaAcceleration.sqrMagnitude >= shakeDetectionThreshold)
        {
            // VelocityChange ignores mass, so the kick speed is potenzaShake whatever the ball
            // weighs.
            pallina.gameObject.GetComponent<Rigidbody>().AddForce(new Vector3(Random.Range(-1f, 1f), Random.Range(-1f,1f), 0f).normalized * potenzaShake, ForceMode.VelocityChange);
            Singleton<Controller>.Instance.Vibra(3);
        }
    }
}

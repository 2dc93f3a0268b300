/*
 * Runs a light switch driven by touch events and the accelerometer. A press on the side that
 * matches the current state arms a flip, and dragging into the opposite position calls SpegniLuce
 * or AccendiLuce. Each of these retints the material, tweens the button, plays a sound, vibrates
 * and adds a point. Update tilts the camera pivot and, while the light is off, fades the crickets
 * in.
 */
using UnityEngine;

public class InterruttoreRompitratta : MonoBehaviour
{
    public Transform pernoCamera;
    public float angolo;

    public Transform pulsante;
    public Transform posizioneOn;
    public Transform posizioneOff;

    public bool acceso;

    public AnimationCurve curvaPulsante;
    public float velocitaPulsante;

    bool pulsantePreso;

    public AudioClip[] suoni;
    public Material materiale;
    public Color coloreSpento;
    public Color coloreAcceso;
    public TextMesh scrittaPunti;
    int punti = 0;

    bool canTurnOff = false;
    bool canTurnOn = false;
    bool isTurningOff = false;
    bool isTurningOn = false;
    Coroutine coroutineSpegni;
    Coroutine coroutineAccendi;
    public AudioSource grilli;

    Vector3 smoothAcceleration;

    // Update is called once per frame
    void Update()
    {
        // Smooths the raw accelerometer exponentially. At 60 fps the blend factor is about 0.13
        // per frame.
        smoothAcceleration = Vector3.Lerp(smoothAcceleration, Input.acceleration, Time.deltaTime * 8f);

        // Only the roll changes. Example: a smoothed x of 0.5 with angolo 20 gives 10 degrees.
        pernoCamera.localEulerAngles = new Vector3(pernoCamera.localEulerAngles.x, pernoCamera.localEulerAngles.y, smoothAcceleration.x * angolo);

        // Raises the crickets by 0.05 per second and stops at 0.10, which takes about two seconds
        // after switching off.
        if (!acceso && grilli.volume < .10f)
        {
            grilli.volume += Time.deltaTime * 0.05f;
        }
    }

    public void OnPressOnPosition(Tocco tocco)
    {
        if (acceso)
        {
            canTurnOff = true;
        }
    }

    public void OnPressOffPosition(Tocco tocco)
    {
        if (!acceso)
        {
            canTurnOn = true;
        }
    }

    /// <summary>
    /// Lifting the finger disarms both flips, so every toggle needs a fresh press first.
    /// </summary>
    public void OnRelease(Tocco tocco)
    {
        canTurnOff = false;
        canTurnOn = false;
    }

    public void OnEnterOffPosition(Tocco tocco)
    {
        if (canTurnOff)
        {
            SpegniLuce();
            // The reverse flip is armed at once, so one continuous drag back and forth can toggle
            // again and again.
            canTurnOn = true;
            canTurnOff = false;
        }
    }

    public void OnEnterOnPosition(Tocco tocco)
    {
        if (canTurnOn)
        {
            AccendiLuce();
            canTurnOff = true;
            canTurnOn = false;
        }
    }

    public void SpegniLuce()
    {
        materiale.SetColor("_Color", coloreSpento);
        // Cancels any running button tween before starting the new move.
        CancellaAzioni();
        LeanTween.move(pulsante.gameObject, posizioneOff.position, velocitaPulsante).setEase(curvaPulsante);
        acceso = false;
        Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0, suoni.Length)], .9f);
        punti += 1;
        scrittaPunti.text = punti.ToString();
        Singleton<Controller>.Instance.Vibra(8);
    }

    public void AccendiLuce()
    {
        materiale.SetColor("_Color", coloreAcceso);
        grilli.volume = 0;
        CancellaAzioni();
        LeanTween.move(pulsante.gameObject, posizioneOn.position, velocitaPulsante).setEase(curvaPulsante);

        acceso = true;
        // Switching on plays on the Evento channel at a fixed pitch. Switching off uses the
        // default channel at pitch 0.9.
        Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0, suoni.Length)], 1, 0, 1, (int)GestoreSuoni.Canale.Evento);
        punti += 1;
        scrittaPunti.text = punti.ToString();
        Singleton<Controller>.Instance.Vibra(8);
    }

    void CancellaAzioni()
    {
        LeanTween.cancel(pulsante.gameObject);
    }
}

/*
 * Throws a dart with a touch flick. Update watches a single touch; a touch that begins on
 * layerMask and, within half a second, ends at least one world unit lower starts Lancio. Lancio
 * turns the drag vector into a point on the board, moves target there and tweens the dart to it,
 * with a curve shaping the vertical motion. AttivaOmbra runs when the dart lands: it plays the
 * impact sound, shows the shadow and plays applause when the target falls in a small central box.
 * isLaunching blocks a new throw until the flight ends.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Freccette : MonoBehaviour
{
    public float velocita;
    public GameObject freccetta;
    public Transform target;
    public AnimationCurve curvaY;
    public GameObject ombra;

    public Transform centro;
    public Transform sinistra, destra, sopra, sotto;

    Vector3 posizioneIniziale;
    Quaternion rotazioneIniziale;
    Vector3 posToccoIniziale, posToccoFinale;
    Vector2 deltaLancio;
    //variabili del touch
    int numTocchi;
    private bool inputGiu;
    private bool inputSu;
    private bool inputOn;
    private Vector3 inputPosition;
    public Camera teleCamera;
    public LayerMask layerMask;

    float timerTocco;
    bool toccato;
    bool isLaunching;

    public AudioClip applausi, lancio, conficcato;

    public TrailRenderer scia;
    // Start is called before the first frame update
    void Start()
    {
        posizioneIniziale = freccetta.transform.position;
        rotazioneIniziale = freccetta.transform.rotation;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            inputGiu = (touch.phase == TouchPhase.Began);
            inputOn = true;
            inputSu = (touch.phase == TouchPhase.Ended);
            // ScreenToWorldPoint treats this z as the distance from the camera.
            inputPosition = new Vector3(touch.position.x, touch.position.y, teleCamera.transform.position.z);
        }
        else
        {
            inputOn = false;
        }

        if(inputGiu)
        {
            Ray ray = teleCamera.ScreenPointToRay(inputPosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100f, layerMask))
            {
                posToccoIniziale = teleCamera.ScreenToWorldPoint(inputPosition);
                posToccoIniziale.z = 0f;
                timerTocco = 0f;
                toccato = true;
            }
        }

        if (inputOn && toccato)
            timerTocco += Time.deltaTime;

        if(inputSu)
        {
            // The flick must last under 0.5 s, must have started on a hit, and no dart may be in
            // flight.
            if(!isLaunching && timerTocco < 0.5f && toccato)
            {
                posToccoFinale = teleCamera.ScreenToWorldPoint(inputPosition);
                posToccoFinale.z = 0f;
                deltaLancio = posToccoFinale - posToccoIniziale;
                // Negated so a downward drag gives a positive y; at least one world unit of pull
                // is needed to throw.
                deltaLancio *= -1;
                if (deltaLancio.y >= 1)
                    StartCoroutine(Lancio());
            }
            toccato = false;
        }
    }

    IEnumerator Lancio()
    {
        scia.emitting = false;
        Singleton<GestoreSuoni>.Instance.Play(lancio, 1f, 0.05f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        isLaunching = true;
        // After clamping and the decrement, y lies in 0–5 and becomes a fraction of the
        // sotto–sopra span. A pull of 3.5 gives 2.5, then 0.5, which is halfway up. x in ±3 times
        // a sixth of the board width covers half that width on either side of world x 0.
        deltaLancio.y = Mathf.Clamp(deltaLancio.y, 1, 6);
        deltaLancio.x = Mathf.Clamp(deltaLancio.x, -3, 3);

        deltaLancio.y--;

        float modX = (destra.position.x - sinistra.position.x) / 6;
        Vector2 posizioneNuovaTarget = new Vector2(deltaLancio.x * modX, Mathf.Lerp(sotto.position.y, sopra.position.y, deltaLancio.y / 5));
        target.position = new Vector3(posizioneNuovaTarget.x, posizioneNuovaTarget.y, target.position.z);

        // Higher targets give a smaller factor and so a longer flight. At y 3.875: (3.875 −
        // 2.17)/3.41 = 0.5, so the factor is 0.5 and the tweens take twice velocita.
        float modVelocita = 1 - ((target.position.y - 2.17f) / 3.41f);
        modVelocita = Mathf.Clamp(modVelocita, .5f, 1);
        ombra.SetActive(false);
        freccetta.transform.position = posizioneIniziale;
        freccetta.transform.rotation = rotazioneIniziale;

        // The trail stays off for two frames after the reset, so it draws no streak from the
        // dart's old spot.
        yield return null;
        yield return null;
        scia.emitting = true;

        // Aims the dart's forward axis at the target; rotateX then brings its pitch to 0 over the
        // flight.
        freccetta.transform.rotation = Quaternion.FromToRotation(Vector3.forward, target.position - freccetta.transform.position);

        LeanTween.rotateX(freccetta, 0f, velocita / modVelocita);

        LeanTween.moveZ(freccetta, target.position.z, velocita / modVelocita);
        LeanTween.moveX(freccetta, target.position.x, velocita / modVelocita);
        LeanTween.moveY(freccetta, target.position.y, velocita / modVelocita).setEase(curvaY).setOnComplete(AttivaOmbra);

        // Holds isLaunching until the tweens have ended plus 0.1 s.
        yield return new WaitForSeconds(velocita / modVelocita + .1f);

        isLaunching = false;
    }

    void AttivaOmbra()
    {
        Singleton<GestoreSuoni>.Instance.Play(conficcato, 1f, 0.05f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        ombra.SetActive(true);
        // Applause only when the target x is in −0.18…0.18 and y is in 1.96…2.31.
        if (target.position.x >= -0.18f)
            if(target.position.x <= 0.18f)
                if(target.position.y <= 2.31f)
                    if(target.position.y >= 1.96f)
                        Singleton<GestoreSuoni>.Instance.Play(applausi, 1f, 0f, 1f, (int)GestoreSuoni.Canale.Evento, false);
    }
}

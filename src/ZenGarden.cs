/*
 * Runs a touch-driven sand garden. A finger that starts away from the rake gets a finger object
 * with a trail prefab attached, and each drag step pushes the rake and its frame further along
 * negative z through one shared, growing offset that also sets the depth of the finger objects.
 * Releasing a finger hands its trail over to this object. Cancella plays a wave animation that
 * empties every tagged trail and destroys the handed-over ones, and isAnimating blocks a new wave
 * while one is playing.
 */
using UnityEngine;
using System.Collections;

public class ZenGarden : MonoBehaviour
{
    public Transform rastrello, struttura, ondaTrans;
    public SpriteRenderer onda;
    public SpriteRenderer[] sassi;
    public Transform ondaAlto, ondaBasso;
    public Transform[] ditaObj;
    public LayerMask layerMaskRastrello, layerMaskBottoneCancellaOnda;
    public AnimationCurve ondaEntra, ondaEsci;
    public float tempoOndaEntra, tempoOndaEsci, tempoSu;
    public GameObject prefabScia;
    /// <summary>
    /// Trails of the strokes in progress for the first and second touch; each stays parented to its
    /// finger object until that touch ends.
    /// </summary>
    GameObject nuovaScia, nuovaScia1;
    /// <summary>
    /// Stays true for the whole of CancellaCoroutine, so Cancella ignores calls made while a wave
    /// is playing.
    /// </summary>
    bool isAnimating;
    bool tocco1isDown, tocco2isDown;
    /// <summary>
    /// Accumulated offset that only moves toward negative z, because AumentaIncremento always adds
    /// a non-positive step; it is added to the start z of the rake and frame and used as the z of
    /// the finger objects.
    /// </summary>
    Vector3 incremento;
    /// <summary>
    /// Last rake position seen by Update, used to notice when the rake has moved.
    /// </summary>
    Vector3 posizioneOld;
    Camera teleCamera;
    /// <summary>
    /// True while SuonoSabbia waits, so the sand sound restarts at most once every two seconds.
    /// </summary>
    bool audioIsPlaying;
    Vector3 rastrelloStartPosition;
    Vector3 strutturaStartPosition;
    public AudioClip suonoSabbia, suonoOnda;

    // Use this for initialization
    void Start()
    {

        // Seeded with the current position so the first frame is not read as movement.
        posizioneOld = rastrello.position;
        rastrelloStartPosition = rastrello.position;
        strutturaStartPosition = struttura.position;

        teleCamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        // se il rastrello si è mosso
        if (rastrello.position != posizioneOld)
        {
            // The rake moved since the last check, so the offset grows and both the rake and the
            // frame are pushed back to the new depth.
            AumentaIncremento();

            rastrello.position = new Vector3(rastrello.position.x, 
                rastrello.position.y, 
                rastrelloStartPosition.z + incremento.z);

            struttura.position = new Vector3(struttura.position.x,
                struttura.position.y,
                strutturaStartPosition.z + incremento.z);

            // Stored after the z rewrite; the touch branches below change the rake's z without
            // updating this, so their moves are picked up here on the following frame.
            posizioneOld = rastrello.position;
        }

        // TOUCH
        if (Input.touchCount > 0)
        {
            Touch primo = Input.GetTouch(0);

            if (primo.phase == TouchPhase.Began)
            {
                Vector3 point = teleCamera.ScreenToWorldPoint(primo.position);
                Vector2 point2 = new Vector2(point.x, point.y);

                // se non ho colpito il rastrello
                if (!Physics2D.Raycast(point2, teleCamera.transform.forward, 100, layerMaskRastrello))
                {
                    tocco1isDown = true;
                    // Placed at the touch's world point, then z is forced to the current offset so
                    // the new trail starts at the garden's current depth.
                    ditaObj[0].position = teleCamera.ScreenToWorldPoint(new Vector3(primo.position.x, primo.position.y, 0));
                    ditaObj[0].position = new Vector3(ditaObj[0].position.x, ditaObj[0].position.y, incremento.z);

                    nuovaScia = Instantiate(prefabScia, ditaObj[0].position, Quaternion.identity);
                    // Parenting the trail to the finger object makes it follow the finger on later
                    // Moved frames.
                    nuovaScia.transform.SetParent(ditaObj[0]);
                }
                // se ho colpito il bottone di cancella
                else if (Physics2D.Raycast(point2, teleCamera.transform.forward, 100, layerMaskBottoneCancellaOnda))
                {
                    Cancella();
                }
            }

            if (primo.phase == TouchPhase.Moved && tocco1isDown)
            {
                // Each Moved frame of an active stroke grows the offset again, so the rake sinks
                // while a finger draws.
                AumentaIncremento();

                rastrello.position = new Vector3(rastrello.position.x,
                rastrello.position.y,
                rastrelloStartPosition.z + incremento.z);

                struttura.position = new Vector3(struttura.position.x,
                struttura.position.y,
                strutturaStartPosition.z + incremento.z);

                ditaObj[0].position = teleCamera.ScreenToWorldPoint(new Vector3(primo.position.x, primo.position.y, 0));
                ditaObj[0].position = new Vector3(ditaObj[0].position.x, ditaObj[0].position.y, incremento.z);
            }

            if (primo.phase == TouchPhase.Ended && tocco1isDown)
            {
                // Moving the finished trail under this object marks it for destruction by the next
                // wave, and leaves the finger object free for a new stroke.
                nuovaScia.transform.SetParent(transform);
                tocco1isDown = false;
            }
        }

        // TOUCH
        if (Input.touchCount > 1)
        {
            // Second touch follows the same steps as the first, using ditaObj[1] and nuovaScia1,
            // but has no cancel-button check.
            Touch secondo = Input.GetTouch(1);

            if (secondo.phase == TouchPhase.Began)
            {
                Vector3 point = teleCamera.ScreenToWorldPoint(secondo.position);
                Vector2 point2 = new Vector2(point.x, point.y);

                // se non ho colpito il rastrello
                if (!Physics2D.Raycast(point2, teleCamera.transform.forward, 100, layerMaskRastrello))
                {
                    tocco2isDown = true;
                    ditaObj[1].position = teleCamera.ScreenToWorldPoint(new Vector3(secondo.position.x, secondo.position.y, 0));
                    ditaObj[1].position = new Vector3(ditaObj[1].position.x, ditaObj[1].position.y, incremento.z);

                    nuovaScia1 = Instantiate(prefabScia, ditaObj[1].position, Quaternion.identity);
                    nuovaScia1.transform.SetParent(ditaObj[1]);
                }
            }

            if (secondo.phase == TouchPhase.Moved && tocco2isDown)
            {
                AumentaIncremento();

                rastrello.position = new Vector3(rastrello.position.x,
                rastrello.position.y,
                rastrelloStartPosition.z + incremento.z);

                struttura.position = new Vector3(struttura.position.x,
                struttura.position.y,
                strutturaStartPosition.z + incremento.z);

                ditaObj[1].position = teleCamera.ScreenToWorldPoint(new Vector3(secondo.position.x, secondo.position.y, 0));
                ditaObj[1].position = new Vector3(ditaObj[1].position.x, ditaObj[1].position.y, incremento.z);
            }

            if (secondo.phase == TouchPhase.Ended && tocco2isDown)
            {
                nuovaScia1.transform.SetParent(transform);
                tocco2isDown = false;
            }
        }

        // The B key starts the same wave as the cancel button.
        if (Input.GetKeyDown(KeyCode.B))
            Cancella();
    }

    void AumentaIncremento()
    {
        // Each call steps z by -0.2 per second of frame time; with a deltaTime of 0.02 that is
        // -0.004, and two dragging fingers plus a detected rake move can each add a step in one
        // frame.
        incremento = incremento + Vector3.forward * -0.2f * Time.deltaTime;

        if (!audioIsPlaying)
            StartCoroutine(SuonoSabbia());
    }

    IEnumerator SuonoSabbia()
    {
        audioIsPlaying = true;
        Singleton<GestoreSuoni>.Instance.Play(suonoSabbia, 1, 0.2f, 1, (int)GestoreSuoni.Canale.SoundFx, false);
        yield return new WaitForSeconds(2);
        audioIsPlaying = false;
    }

    public void Cancella()
    {
        if (!isAnimating)
        {
            Singleton<GestoreSuoni>.Instance.Play(suonoOnda, 1, 0.1f, 1, (int)GestoreSuoni.Canale.SoundFx, false);
            // Alpha is set back to 1 because the previous wave faded the wave sprite to 0.
            onda.color = new Color(onda.color.r, onda.color.g, onda.color.b, 1);
            StartCoroutine(CancellaCoroutine());
        }
    }

    IEnumerator CancellaCoroutine()
    {
        isAnimating = true;

        // entra l'onda dal basso
        LeanTween.moveLocalY(ondaTrans.gameObject, ondaAlto.position.y, tempoOndaEntra).setEase(ondaEntra);
        // The two waits each last half the entry time plus half of tempoSu; with an entry time of
        // 1 and tempoSu of 0.5, the stones start fading in at 0.75 s and the trails are cleared at
        // 1.5 s.
        yield return new WaitForSeconds((tempoOndaEntra / 2) + (tempoSu / 2));
        LeanTween.alpha(sassi[0].gameObject, 1, tempoOndaEntra / 2);
        LeanTween.alpha(sassi[1].gameObject, 1, tempoOndaEntra / 2);

        yield return new WaitForSeconds((tempoOndaEntra / 2) + (tempoSu / 2));

        // Each trail needs the "ScieSabbiose" tag and a TrailRenderer on that same object; Clear
        // empties the points, and the trails of finished strokes are destroyed.
        GameObject[] scieAttive = GameObject.FindGameObjectsWithTag("ScieSabbiose");
        // Trails still parented to a finger object are only emptied, so strokes in progress keep
        // drawing after the wave.
        for (int i = 0; i < scieAttive.Length; i++)
        {
            scieAttive[i].GetComponent<TrailRenderer>().Clear();
            if (scieAttive[i].transform.parent == transform)
                Destroy(scieAttive[i]);
        }

        // esce l'onda dal basso
        LeanTween.moveLocalY(ondaTrans.gameObject, ondaBasso.position.y, tempoOndaEsci).setEase(ondaEsci);
        // The wave sprite fades over the whole exit time and the stones over half of it; the
        // coroutine waits the full exit time before clearing isAnimating.
        LeanTween.alpha(onda.gameObject, 0, tempoOndaEsci);
        LeanTween.alpha(sassi[0].gameObject, 0, tempoOndaEsci / 2);
        LeanTween.alpha(sassi[1].gameObject, 0, tempoOndaEsci / 2);
        yield return new WaitForSeconds(tempoOndaEsci);

        isAnimating = false;
    }
}

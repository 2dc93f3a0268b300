using UnityEngine;
using System.Collections;

/// <summary>
/// A zipper pull dragged by touch: its height scrubs two paused animations, drags continue by
/// inertia, and reaching the bottom counts a pull and brings in a new zipper.
/// </summary>
public class Zipper : MonoBehaviour
{
    /// <summary>
    /// Written by CambiaRange, within 0.1–0.59 while it runs.
    /// </summary>
    [Range(0, 1)]
    public float range;

    public Color[] colori;
    public Material materiale;

    public Transform container;
    public Animation myAnimation, myAnimation2;

    public Transform pirulinoChiuso, pirulinoAperto;
    public Transform pirulino;
    public Transform catena, catenaSu, catenaGiu, fineCatena;

    private bool pirulinoToccato;
    private bool canInput;

    public float velocitaGravita = 3;
    private Quaternion rotazioneLasciato;

    public Transform limiteGiu;

    private bool isFineCerniera;

    private bool nonCambiare;

    public AudioClip suono;
    public AudioSource altoparlante, altoparlante2;

    private float accumulatoreRumore;
    public float sogliaRumore;

    private int dentiFatti;
    private float vecchiaDirezione;

    private Coroutine coroutineSuono;
    public TextMesh scrittaPunti;

    private int cerniereTirate;

    private float distanzaDaPercorrere;

    private float velocitaInerzia;

    void Start()
    {
        canInput = true;
        // EntraZipper adds one to the count, so the display starts at 1 and shows completed pulls
        // plus one.
        EntraZipper();
    }

    void Update ()
    {
        if (Input.GetMouseButton(2))
        {
            Camera.main.transform.Rotate(Vector3.up * 0.1f);
        }

        // mentre ruotano controlla a quale range sono arrivati. Setta range, animazione e velocita
        CambiaRange();

        // se non viene toccato il pirulino torna su
        RitornaPirulino();

        // se la manica è arrivata in fondo termina la cerniera
        if(pirulino.position.y < limiteGiu.position.y)
        {
            // Checked after CambiaRange clamps the pull, so limiteGiu must lie above
            // pirulinoAperto for the end to trigger.
            FineCerniera();
        }


        // significo che devo muoverla manualmente per via dell'inerzia
        if (canInput)
        {
            // Inertia: speed is 10×|distanza| per second while distanza shrinks by 1 per second; a
            // release at -0.5 travels about 1.2 units before the snap at 0.1.
            if (distanzaDaPercorrere < 0)
            {
                pirulino.position -= Vector3.up * Time.deltaTime * Mathf.Abs(distanzaDaPercorrere * 10);
                distanzaDaPercorrere += Time.deltaTime;
                Rumore(Time.deltaTime * (distanzaDaPercorrere * 10));
            }
            else if (distanzaDaPercorrere > 0)
            {
                pirulino.position += Vector3.up * Time.deltaTime * Mathf.Abs(distanzaDaPercorrere * 10);
                distanzaDaPercorrere -= Time.deltaTime;
                Rumore(Time.deltaTime * (distanzaDaPercorrere * 10));
            }
        }

        // Keeps the stepping from overshooting zero; a release with |delta| below 0.1 gives no
        // inertia at all.
        if (Mathf.Abs(distanzaDaPercorrere) < 0.1f)
            distanzaDaPercorrere = 0;
    }


    public void ResetCerniera()
    {
        canInput = true;

        // setta il pirulino
        pirulino.position = pirulinoChiuso.position;

        // range myAnimation
        nonCambiare = false;
        CambiaRange();

        range = 0.1f;
        myAnimation["Animazione_Zip"].time = 0;
        myAnimation["Animazione_Zip"].speed = 0;
        myAnimation.Play("Animazione_Zip");
        myAnimation2["Animazione_Zip"].time = 0;
        myAnimation2["Animazione_Zip"].speed = 0;
        myAnimation2.Play("Animazione_Zip");
        CambiaRange();
    }

    public void EntraZipper()
    {
        distanzaDaPercorrere = 0;
        // Undoes the shrink to zero from the end sequence.
        scrittaPunti.transform.localScale = Vector3.one;
        container.position = new Vector3(0, 15, 0);
        LeanTween.moveY(container.gameObject, 0, 0.8f).setEase(LeanTweenType.easeInOutSine);
        cerniereTirate++;
        scrittaPunti.text = "" + cerniereTirate;
        // colori must hold at least one color.
        materiale.SetColor("_Color", colori[Random.Range(0, colori.Length)]);
    }

    void FineCerniera()
    {
        if(!isFineCerniera)
            StartCoroutine(FineCernieraCoroutine());
    }

    IEnumerator FineCernieraCoroutine()
    {
        // emette il suono di fine
        altoparlante2.pitch = 1 + Random.Range(-0.1f, 0.1f);
        // Pitch varies by up to 0.1 either way per pull.
        altoparlante2.Play();
        Singleton<Controller>.Instance.Vibra(13);
        isFineCerniera = true;

        // non puo toccare il pirulino
        pirulinoToccato = false;
        dentiFatti = 0;
        canInput = false;


        // setta l'apertura completa con una lunga animo del pirulino
        LeanTween.moveY(pirulino.gameObject, pirulinoAperto.position.y, 0.3f);
        yield return new WaitForSeconds(0.3f);
        // Stops CambiaRange from clamping the pull back and overwriting the animations while they
        // play on at speed 0.3.
        nonCambiare = true;
        LeanTween.moveY(pirulino.gameObject, pirulinoAperto.position.y-2, 0.3f);
        myAnimation2["Animazione_Zip"].speed = 0.3f;
        myAnimation2.Play("Animazione_Zip");
        myAnimation["Animazione_Zip"].speed = 0.3f;
        myAnimation.Play("Animazione_Zip");

        // scrittaPunti rimpicciolisci sparisce
        LeanTween.scale(scrittaPunti.gameObject, Vector3.zero, 0.3f).setEase(LeanTweenType.easeInOutBack);
        yield return new WaitForSeconds(0.3f);

        EntraZipper();
        // Cleared before ResetCerniera, which clears nonCambiare and reopens input.
        isFineCerniera = false;
        ResetCerniera();
    }

    void RitornaPirulino()
    {
        if (!pirulinoToccato)
        {
            // Eases toward the rest angle; with velocitaGravita 3 about 95% of the gap closes in
            // one second.
            catena.rotation = Quaternion.Lerp(catena.rotation, Quaternion.Euler(90, 180, 0), Time.deltaTime * velocitaGravita);
        }
    }

    public void CambiaRange()
    {
        if (nonCambiare)
            return;

        // aggiorna la posizione in base al range (l'altezza)
        pirulino.position = new Vector3(pirulino.position.x, Mathf.Clamp(pirulino.position.y, pirulinoAperto.position.y, pirulinoChiuso.position.y), pirulino.position.z);

        // Must be nonzero, with pirulinoChiuso above pirulinoAperto, or the clamp and ratio fail.
        float lunghezza = pirulinoChiuso.position.y - pirulinoAperto.position.y;

        // aggiorna range
        range = 1 - ((pirulino.position.y - pirulinoAperto.position.y) / lunghezza);

        // riscala range da 0.1 a 0.59
        range = range * 0.49f;
        // Closed gives 0.1, open 0.59, halfway 0.345; the animation is held at that fraction of
        // its length.
        range = range + 0.1f;

        // aggiorna animazione
        myAnimation["Animazione_Zip"].time = myAnimation["Animazione_Zip"].length * range;
        myAnimation["Animazione_Zip"].speed = 0;
        myAnimation.Play("Animazione_Zip");
        myAnimation2["Animazione_Zip"].time = myAnimation2["Animazione_Zip"].length * range;
        myAnimation2["Animazione_Zip"].speed = 0;
        myAnimation2.Play("Animazione_Zip");
    }

    /// <summary>
    /// Limits test the chain end, not the pull, so one large delta can pass catenaSu or catenaGiu.
    /// </summary>
    public void MuoviPull(Tocco tocco)
    {
        if (!canInput)
            return;

        // se non tocco il pirulino non sposto l'oggetto
        if (!pirulinoToccato)
            return;

        // guarda solo in Y del delta al suo movimento, giusto per sicureza
        // la catena guarda il punto del delta
        catena.LookAt(tocco.posizioneWorld);

        // se il delta non è 0 altrimenti non mi muovo
        if (tocco.deltaWorld.y != 0)
        {
            // se sto sollevando la cerniera ed efettivamente ho ancora spazio in alto
            if (tocco.deltaWorld.y > 0)
            {
                // controlla se la fine della catena puo salire ancora
                if (fineCatena.position.y > catenaSu.position.y)
                {
                    // aggiorna la posizione del pirulino come il delta
                    pirulino.position += Vector3.up * tocco.deltaWorld.y;

                    Rumore(tocco.deltaWorld.y);

                    // Set after Rumore so Rumore compares this delta with the previous direction.
                    vecchiaDirezione = tocco.deltaWorld.y;
                }
            }

            // se sto abbassando la cerniera ed efettivamente ho ancora spazio in basso
            if (tocco.deltaWorld.y < 0)
            {
                // controlla se la fine della catena puo scendere ancora
                if (fineCatena.position.y < catenaGiu.position.y)
                {
                    // aggiorna la posizione del pirulino come il delta
                    pirulino.position += Vector3.up * tocco.deltaWorld.y;

                    Rumore(tocco.deltaWorld.y);

                    vecchiaDirezione = tocco.deltaWorld.y;
                }
            }
        }
    }

    void Rumore(float distanza)
    {
        accumulatoreRumore += Mathf.Abs(distanza);

        // Reversing direction restarts the pitch climb.
        if(vecchiaDirezione * distanza < 0)
        {
            dentiFatti = 0;
        }


        if (accumulatoreRumore > sogliaRumore)
        {
            dentiFatti++;

            Singleton<Controller>.Instance.Vibra(7);

            // Excess over the threshold is dropped, so at most one tooth per call.
            accumulatoreRumore = 0;

            if (!altoparlante.isPlaying)
            {
                // Pitch is 1.07 at the first tooth and reaches the 1.9 cap at the 13th.
                altoparlante.pitch = 1 + dentiFatti * 0.07f;

                altoparlante.pitch = Mathf.Clamp(altoparlante.pitch, 1, 1.9f);

                altoparlante.Play();
            }
        }        
    }

    /// <summary>
    /// Unlike Rumore, keeps the remainder and plays one tooth per 0.1 s of real time.
    /// </summary>
    IEnumerator Suona()
    {
        while (accumulatoreRumore > sogliaRumore)
        {
            // ripeti un rumore
            dentiFatti++;
            accumulatoreRumore -= sogliaRumore;
            if (accumulatoreRumore < 0)
                accumulatoreRumore = 0;

            // altoparlante rosicchier piu velocemente
            altoparlante.pitch = 1 + (dentiFatti * 0.07f);
            altoparlante.pitch = Mathf.Clamp(altoparlante.pitch, 1, 1.9f);

            // emetti il suono
            altoparlante.Play();

            // aspetta un attimo
            yield return new WaitForSecondsRealtime(0.1f);
        }
    }

    public void LasciaPull(Tocco tocco)
    {
        if (pirulinoToccato)
        {
            // The last delta becomes the inertia, only if the pull was held.
            distanzaDaPercorrere = tocco.deltaWorld.y;
        }

        pirulinoToccato = false;
        dentiFatti = 0;
    }

    public void ToccaPull(Tocco tocco)
    {
        // se non puo interagire non far partire l'evento
        if (!canInput)
            return;

        // No hit test here; the caller decides the pull was touched.
        pirulinoToccato = true;
    }
}

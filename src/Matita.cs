/*
 * Runs a pencil sharpener. MettiMatita tweens the pencil into the sharpener and sets
 * matitaInserita when it arrives. Gira turns a circular drag around centroAngolo into an angle
 * step and rotates the pencil. Small forward steps add to girataAttuale, which shortens the pencil
 * and moves the camera. Tempera triggers particles, sound and vibration every sogliaTempera
 * degrees. At maxGirata, TogliMatita pulls the pencil out and counts it. MatitaTolta then resets
 * the length, camera and counter text and inserts a new pencil, which starts the cycle again.
 */
using UnityEngine;

public class Matita : MonoBehaviour
{
    public Transform manico;
    public Transform ombraMatita;
    public Transform containerMatita;
    [Range(0.6f, 4f)]
    public float lunghezza;
    public ParticleSystem particelle;
    public AudioClip[] suoniTempera;

    public Transform centroAngolo;
    public float modificatoreRotazione;
    public float deltaTocco;
    public Tocco oldTocco;
    public float oldDeltaTocco;
    public float angolo;

    public float maxGirata;
    public float girataAttuale;

    public bool matitaInserita;


    public Transform telecamera;
    public Transform posCameraInizio;
    public Transform posCameraFine;

    public TextMesh scrittaPunti;
    public int matiteAppuntite;

    private float angoloTempera;
    public float sogliaTempera = 10;

    [Header("Posizioni")]
    public Transform matitaNelTemperino;
    [Header("Posizioni")]
    public Transform matitaFuoriDalTemperino;
    public float velocitaInserimento;
    public float velocitaUscita;
    public AnimationCurve curvaInserimento;
    public AnimationCurve curvaUscita;

    public GameObject istruzioni;
    bool istruzioniAttive = true;

    void Start()
    {
        MettiMatita();
    }

    // Update is called once per frame
    void Update()
    {
        if (matitaInserita)
        {
            // Length drives the z scale each frame, and the shadow uses a quarter of it. Length 4
            // gives a shadow of 1, which matches the reset in MatitaTolta.
            manico.localScale = new Vector3(manico.localScale.x, manico.localScale.y, lunghezza);
            ombraMatita.localScale = new Vector3(manico.localScale.x, manico.localScale.y, lunghezza * .25f);
            // The camera moves from its start position toward its end position as the pencil wears
            // down.
            telecamera.position = Vector3.Lerp(posCameraInizio.position, posCameraFine.position, lunghezzaNormalizzata);
        }
    }

    void Tempera(float angle)
    {
        // Steps add up across calls. Reaching the threshold fires once and resets the total to
        // zero, which throws away any excess.
        angoloTempera += angle;
        if (angoloTempera >= sogliaTempera)
        {
            Singleton<Controller>.Instance.Vibra(9);
            angoloTempera = 0;
            particelle.Play();
            // Because waitForComplete is true on SoundFx, a new sharpening sound is skipped while
            // the previous one is still playing.
            Singleton<GestoreSuoni>.Instance.Play(suoniTempera[Random.Range(0, suoniTempera.Length)],1,.1f,1,(int)GestoreSuoni.Canale.SoundFx,true);
        }
    }

    public void Tocca(Tocco tocco)
    {
        oldTocco = tocco;
    }

    [Range(0f,1f)]
    public float lunghezzaNormalizzata = 0;
    public void Gira(Tocco tocco)
    {
        if(!matitaInserita){ return;}

        // This is the signed angle in degrees, from -180 to 180, of the touch around centroAngolo.
        // It is measured from the up axis about the forward axis.
        deltaTocco = Vector3.SignedAngle(centroAngolo.up, tocco.posizioneWorld - centroAngolo.position, centroAngolo.forward);

        if (oldTocco != null)
        {
            // The change since the last touch is negated. Example: deltaTocco going from 10 to -5
            // gives angolo 15.
            angolo = -(deltaTocco - oldDeltaTocco);

            // When the current and previous touch points lie on opposite sides of the centre, the
            // dot product is negative and the step's sign is flipped.
            if (Vector3.Dot(tocco.posizioneWorld - centroAngolo.position, oldTocco.posizioneWorld - centroAngolo.position) < 0)
            {
                angolo *= -1;
            }

            containerMatita.Rotate(Vector3.forward * -angolo * modificatoreRotazione);
        }





        // Only steps between 0 and 30 degrees count. This excludes reverse turns and large jumps
        // such as the wrap from 180 to -180.
        if (angolo > 0 && angolo < 30)
        {
            girataAttuale += angolo;

            // Once the total passes 1000 degrees, the instructions shrink away a single time.
            if(girataAttuale > 1000 && istruzioniAttive)
            {
                LeanTween.scale(istruzioni,Vector3.zero,.3f).setEase(curvaInserimento);
                istruzioniAttive = false;
            }

            girataAttuale = Mathf.Clamp(girataAttuale, 0, maxGirata);
            // Example: with maxGirata 2000 and girataAttuale 500, the ratio is 0.25, so length is
            // Lerp(4, 0.6, 0.25) = 3.15.
            lunghezzaNormalizzata = girataAttuale / maxGirata;
            lunghezza = Mathf.Lerp(4, .6f, lunghezzaNormalizzata);
            if (girataAttuale >= maxGirata)
            {
                TogliMatita();
            }
            else
            {
                Tempera(angolo);
            }
        }

        oldDeltaTocco = deltaTocco;
        oldTocco = tocco;
    }

    public void MettiMatita()
    {
        LeanTween.move(containerMatita.gameObject, matitaNelTemperino, velocitaInserimento).setEase(curvaInserimento).setOnComplete(MatitaMessa);
    }

    void MatitaMessa()
    {
        matitaInserita = true;
    }

    public void TogliMatita()
    {
        LeanTween.move(containerMatita.gameObject, matitaFuoriDalTemperino, velocitaUscita * 2).setEase(curvaUscita).setOnComplete(MatitaTolta);
        // The flag is cleared at once, so Gira stops before the exit tween ends. That tween lasts
        // twice velocitaUscita.
        matitaInserita = false;
        matiteAppuntite += 1;

    }

    void MatitaTolta()
    {
        LeanTween.move(telecamera.gameObject, posCameraInizio, velocitaUscita).setEase(curvaUscita).setOnComplete(MettiMatita);
        // Full length 4 and shadow 1 are set directly here, because Update only rescales while the
        // pencil is inserted.
        manico.localScale = new Vector3(manico.localScale.x, manico.localScale.y, 4);
        ombraMatita.localScale = new Vector3(manico.localScale.x, manico.localScale.y, 1);
        lunghezzaNormalizzata = 0;
        lunghezza = 4;
        girataAttuale = 0;
        scrittaPunti.text = "" + matiteAppuntite;
    }
}

/*
 * Drives a fidget toy whose parts (buttons, sphere, switch, gears, joystick, spinner and a breathe
 * pad) respond to handler calls that take a Tocco carrying a touch delta, a world position and an
 * isOnGameObject flag. Start gives the shared plastic material a random colour from the list.
 * Joystick, spinner and breathe each use three calls in order: Entra sets a flag, Keep sets a
 * looping audio source's volume from touch movement only while that flag is set, and Lascia mutes
 * the source and clears the flag. Most interactions also request a vibration through the
 * Controller singleton.
 */
using UnityEngine;

public class FidgetCube : MonoBehaviour
{
    public Color[] coloriCasuali;
    public Material materialePlastica;

    [Header("Bottoni")]
    public Transform[] bottoni;
    public float velocitaBottoni = 10;
    public float rientranzaBottoni = 0.2f;
    /// <summary>
    /// Holds five entries, so PremiBottone throws for any tasto outside 0–4.
    /// </summary>
    private bool[] isBottoneAnimating = new bool[5];
    public AudioClip suonoBottone;

    [Header("Sfera")]
    public Transform sfera;
    public Transform sferaY;
    public float velocitaRotazioneSferaY;
    public float velocitaRotazioneSferaX;
    public AudioClip suonoSfera;
    bool canGiraSfera;

    [Header("Interruttore")]
    public Transform interruttore;
    public float velocitaInterruttore;
    public AudioClip suonoInterrutore;
    public BoxCollider boxColliderInterruttoreSu;
    public BoxCollider boxColliderInterruttoreGiu;
    bool interruttoreAcceso = true;

    [Header("Ingranaggi")]
    public Transform[] ingranaggi;
    public float velocitaIngranaggio;
    private int ingranaggioAttivo = 0;
    public AudioClip suonoIngranaggio;

    [Header("Joystick")]
    public Transform joystick;
    public Transform centroJoystick;
    public AudioClip suonoJoystick;
    public AudioSource audioSourceJoystick;
    public float inclinazioneJoystick = 0.3f;
    bool joystickToccato = false;

    [Header("Girello")]
    public Transform girello;
    public Transform centroGirello;
    public float velocitaRotazioneGirello;
    float oldAngoloGirello;
    float angoloGirello;
    public AudioClip suonoGirello;
    public AudioSource audioSourceGirello;
    bool girelloToccato = false;

    [Header("Breathe")]

    public AudioClip suonoBreathe;
    public AudioSource audioSourceBreathe;
    bool breatheToccato = false;
    // Start is called before the first frame update
    void Start()
    {
        materialePlastica.color = coloriCasuali[Random.Range(0, coloriCasuali.Length)];
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void Prova()
    {
        Debug.Log("ok");
    }
    public void PremiBottone(int tasto)
    {
        // A press is ignored while that button is moving; the flag is cleared only by the
        // completion callback in RilasciaBottone.
        if (isBottoneAnimating[tasto])
        {
            return;
        }

        Vibra(15);
        isBottoneAnimating[tasto] = true;
        // Tween time is velocitaBottoni times the current frame's deltaTime, so it depends on
        // frame rate: 10 × 0.016 gives about 0.16 s.
        LeanTween.moveLocalX(bottoni[tasto].gameObject, bottoni[tasto].localPosition.x - rientranzaBottoni, velocitaBottoni * Time.deltaTime).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
        {
            RilasciaBottone(tasto);
        });


        Singleton<GestoreSuoni>.Instance.Play(suonoBottone, 1f, 0.1f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
    }

    public void RilasciaBottone(int tasto)
    {
        // Starts from the button's current local x, which at this point is the pressed position,
        // so it returns to rest.
        LeanTween.moveLocalX(bottoni[tasto].gameObject, bottoni[tasto].localPosition.x + rientranzaBottoni, velocitaBottoni * Time.deltaTime).setOnComplete(() =>
        {
            isBottoneAnimating[tasto] = false;
        });
    }

    public void GiraSfera(Tocco tocco)
    {
        // Horizontal drag spins the sphere about world up; vertical drag tilts sferaY about world
        // right, both pivoting on the sphere's centre.
        sfera.RotateAround(sfera.position, Vector3.up, tocco.delta.x * velocitaRotazioneSferaY * Time.deltaTime);
        sferaY.RotateAround(sfera.position, Vector3.right, tocco.delta.y * velocitaRotazioneSferaX * Time.deltaTime);
        Vibra(2);
        Singleton<GestoreSuoni>.Instance.Play(suonoSfera, 1f, 0.05f, 0.3f, (int)GestoreSuoni.Canale.Evento, true);
    }

    public void AzionaInterruttore()
    {
        interruttoreAcceso = !interruttoreAcceso;
        // The switch turns to z 100 when off and to 80 when on; it starts on.
        Vector3 rotazione = new Vector3(0f, 0f, 100f);
        if (interruttoreAcceso)
            rotazione.z = 80f;
        // Exactly one of the two colliders is enabled: the lower one when on, the upper one when
        // off.
        boxColliderInterruttoreGiu.enabled = interruttoreAcceso;
        boxColliderInterruttoreSu.enabled = !interruttoreAcceso;

        Singleton<GestoreSuoni>.Instance.Play(suonoInterrutore, 1f, 0.1f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        Vibra(15);
        LeanTween.rotateLocal(interruttore.gameObject, rotazione, velocitaInterruttore).setEase(LeanTweenType.easeOutBounce);
    }

    public void PrendiIngranaggio(int val)
    {
        // This index is not range-checked; GiraIngranaggio uses it directly.
        ingranaggioAttivo = val;
    }

    public void GiraIngranaggio(Tocco tocco)
    {
        // Each gear turns about its own up axis by an amount proportional to horizontal drag.
        ingranaggi[ingranaggioAttivo].RotateAround(ingranaggi[ingranaggioAttivo].position, ingranaggi[ingranaggioAttivo].up, tocco.delta.x * velocitaIngranaggio * Time.deltaTime);
        Vibra(2);
        Singleton<GestoreSuoni>.Instance.Play(suonoIngranaggio, 1f, 0.08f, 1f, (int)GestoreSuoni.Canale.Evento, true);
    }

    public void EntraJoystick()
    {
        joystickToccato = true;
    }
    public void KeepJoystick(Tocco tocco)
    {
        if (!joystickToccato)
            return;

        // Volume follows drag speed: a delta magnitude of 0.05 gives 0.5. It is zeroed once the
        // finger leaves the object.
        audioSourceJoystick.volume = tocco.delta.magnitude * 10;
        if (!tocco.isOnGameObject)
            audioSourceJoystick.volume = 0;
    }

    public void GiraJoystick(Tocco tocco)
    {
        if (!tocco.isOnGameObject)
            return;

        Vector3 direction = Vector3.zero;

        // Points from the finger towards the centre, so the stick leans away from the touch.
        direction = centroJoystick.position - tocco.posizioneWorld;
        direction = direction.normalized * inclinazioneJoystick;
        // The joystick looks at a point inclinazioneJoystick from its centre, away from the
        // finger.
        joystick.LookAt(centroJoystick.position + direction, -centroJoystick.right);

        Vibra(2);
    }

    public void LasciaJoystick()
    {
        audioSourceJoystick.volume = 0;
        // Looking straight at the centre puts the stick back in its rest pose.
        joystick.LookAt(centroJoystick, -centroJoystick.right);

        joystickToccato = false;
    }

    public void EntraGirello()
    {
        girelloToccato = true;
    }
    public void KeepGirello(Tocco tocco)
    {
        if (!girelloToccato)
            return;

        audioSourceGirello.volume = tocco.delta.magnitude * 10;
        if (!tocco.isOnGameObject)
            audioSourceGirello.volume = 0;
    }
    public void GiraGirello(Tocco tocco)
    {
        if (!tocco.isOnGameObject)
            return;

        // The angle is set absolutely rather than added to, so the spinner tracks the finger's
        // direction around its centre. The sign depends on which side of centroGirello.up the
        // finger lies.
        angoloGirello = Vector3.SignedAngle(centroGirello.up, tocco.posizioneWorld - centroGirello.position, centroGirello.forward);
        girello.localEulerAngles = new Vector3(0, 0, angoloGirello);

        Vibra(2);
    }

    public void LasciaGirello()
    {
        audioSourceGirello.volume = 0;

        girelloToccato = false;
    }

    /// <summary>
    /// Only vibrates while the finger is on the object; the sound level is handled by KeepBreathe.
    /// </summary>
    public void Breathe(Tocco tocco)
    {
        if (!tocco.isOnGameObject)
            return;

        Vibra(2);
    }

    public void KeepBreathe(Tocco tocco)
    {
        if (!breatheToccato)
            return;

        audioSourceBreathe.volume = tocco.delta.magnitude * 10;
        if (!tocco.isOnGameObject)
            audioSourceBreathe.volume = 0;
    }

    public void EntraBreathe()
    {
        breatheToccato = true;
    }

    public void LasciaBreathe()
    {
        audioSourceBreathe.volume = 0;
        breatheToccato = false;
    }

    /// <summary>
    /// Passes the duration in milliseconds to the shared controller.
    /// </summary>
    void Vibra(long milli)
    {
        Singleton<Controller>.Instance.Vibra(milli);
    }
}

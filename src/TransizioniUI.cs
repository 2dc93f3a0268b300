/*
 * Plays configurable entry and exit animations on a UI element through LeanTween: scale, opacity,
 * anchored position and z rotation, each with its own curve, delay and duration, and all ignoring
 * time scale. OnEnable records the element's rest pose, taking opacity from an Image or else a
 * CanvasGroup. Appari snaps each enabled effect to its start value and tweens back to that pose,
 * while Scompari tweens from the current state toward the configured end values. The longest
 * enabled delay plus the longest enabled duration decides when the callback fires and, on exit,
 * when Disattiva restores the pose and deactivates the object.
 */
using UnityEngine.Events;
using UnityEngine;

public class TransizioniUI : MonoBehaviour
{
    /// <summary>
    /// Chooses which flags, delays and durations CalcolaTempoAnimazione reads, and which total it
    /// writes.
    /// </summary>
    enum TipoAnimazione
    {
        apparizione,
        scomparsa
    }
    // ANIMAZIONE
    public bool animazioneInEntrata;
    /// <summary>
    /// Master switch: when false, Scompari returns at once; animazioneInEntrata gates Appari the
    /// same way, before any effect flag below is read.
    /// </summary>
    public bool animazioneInUscita;
    public bool onStart = true;
    /// <summary>
    /// When true, every activation plays the entry, and an Appari that has just activated the
    /// object returns right away so the entry doesn't run twice.
    /// </summary>
    public bool onEnable = false;
    /// <summary>
    /// Read only by the TestaScompari menu entry; other callers of Scompari pass their own flag.
    /// </summary>
    public bool disattivaAllUscita = true;

    [Header("SCALA apparizione")]
    public bool scalaAppari;
    /// <summary>
    /// Scale the element snaps to when the entry starts, before tweening to the recorded rest
    /// scale; the default of one shows no change on a unit-scale element.
    /// </summary>
    public Vector3 scalaInizialeAppari = Vector3.one;
    public AnimationCurve easingScalaAppari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayScalaAppari = 0.01f;
    public float tempoScalaAppari = 0.5f;

    [Space(15)]
    [Header("OPACITA apparizione")]
    public bool opacitaAppari;
    [Range(0,1)]
    public float opacitaInizialeAppari = 1;
    public AnimationCurve easingOpacitaAppari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayOpacitaAppari = 0.01f;
    public float tempoOpacitaAppari = 0.5f;

    [Space(15)]
    [Header("MOVIMENTO apparizione")]
    public bool movimentoAppari;
    /// <summary>
    /// The entry starts this far behind the rest position: with rest (100,0) and vector (0,50) it
    /// starts at (100,-50) and moves up.
    /// </summary>
    public Vector2 vettoreMovimentoAppari = Vector2.zero;
    public AnimationCurve easingMovimentoAppari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayMovimentoAppari = 0.01f;
    public float tempoMovimentoAppari = 0.5f;

    [Space(15)]
    [Header("ROTAZIONE apparizione")]
    public bool rotazioneAppari;
    /// <summary>
    /// The entry sets the z euler angle to minus this value, keeping x and y, before the rotate
    /// tween runs with this value.
    /// </summary>
    public float gradiRotazioneAppari;
    public AnimationCurve easingRotazioneAppari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayRotazioneAppari = 0.01f;
    public float tempoRotazioneAppari = 0.5f;

    [Space(35)]
    [Header("SCALA scomparsa")]
    public bool scalaScompari;
    /// <summary>
    /// Target of the exit scale tween; Disattiva later restores the rest scale.
    /// </summary>
    public Vector3 scalaFinaleScompari = Vector3.one;
    public AnimationCurve easingScalaScompari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayScalaScompari = 0.01f;
    public float tempoScalaScompari = 0.5f;

    [Space(15)]
    [Header("OPACITA scomparsa")]
    public bool opacitaScompari;
    [Range(0,1)]
    public float opacitaFinaleScompari = 1;
    public AnimationCurve easingOpacitaScompari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayOpacitaScompari = 0.01f;
    public float tempoOpacitaScompari = 0.5f;

    [Space(15)]
    [Header("MOVIMENTO scomparsa")]
    public bool movimentoScompari;
    /// <summary>
    /// The exit moves to the rest position plus this vector, which is the opposite sign from the
    /// entry vector.
    /// </summary>
    public Vector2 vettoreMovimentoScompari = Vector2.zero;
    public AnimationCurve easingMovimentoScompari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayMovimentoScompari = 0.01f;
    public float tempoMovimentoScompari = 0.5f;

    [Space(15)]
    [Header("ROTAZIONE scomparsa")]
    public bool rotazioneScompari;
    public float gradiRotazioneScompari;
    public AnimationCurve easingRotazioneScompari = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));
    public float delayRotazioneScompari = 0.01f;
    public float tempoRotazioneScompari = 0.5f;

    [Space(35)]
    public UnityEvent callbackAppari;
    public UnityEvent callbackScompari;
    private Transform trans;
    /// <summary>
    /// Starts at 1 and keeps its last value if the object has neither an Image nor a CanvasGroup.
    /// </summary>
    private float opacitaIniziale = 1f;
    /// <summary>
    /// Rest pose captured by PrendiReference on each enable; the entry tweens back to it and
    /// Resetta restores it.
    /// </summary>
    private Vector2 posizioneIniziale;
    private Quaternion rotazioneIniziale;
    private Vector3 scalaIniziale;
    private RectTransform rect;
    /// <summary>
    /// Written by CalcolaTempoAnimazione just before each use and used only as Invoker delays.
    /// </summary>
    private float tempoTotaleApparizione;
    private float tempoTotaleScomparsa;



    /// <summary>
    /// Start runs after the first OnEnable, so the rest pose is already recorded here; if onEnable
    /// is also set, this call meets tweens that are already running and returns.
    /// </summary>
    void Start()
    {
        if (onStart)
        {      
            Appari();
        }
    }

    /// <summary>
    /// Stops every tween on the object and puts back the rotation, position, scale and opacity
    /// recorded by PrendiReference.
    /// </summary>
    private void Resetta()
    {
        // Unity treats a destroyed object as false; cancelling first stops pending tweens from
        // overwriting the values restored below.
        if (gameObject)
        {
            LeanTween.cancel(gameObject);
        }

        trans.rotation = rotazioneIniziale;
        rect.anchoredPosition = posizioneIniziale;
        trans.localScale = scalaIniziale;
        // Image is checked before CanvasGroup, the same as in PrendiReference, so the component
        // whose opacity was recorded is the one restored; its RGB stays as it is.
        if (GetComponent<UnityEngine.UI.Image>())
        {
            GetComponent<UnityEngine.UI.Image>().color = new Color(GetComponent<UnityEngine.UI.Image>().color.r, GetComponent<UnityEngine.UI.Image>().color.g, GetComponent<UnityEngine.UI.Image>().color.b, opacitaIniziale);
        }
        else if (GetComponent<CanvasGroup>())
        {
            GetComponent<CanvasGroup>().alpha = opacitaIniziale;
        }

    }
    /// <summary>
    /// Records the pose on every activation before any entry, so after Disattiva the recorded pose
    /// is the restored one, not the faded-out state.
    /// </summary>
    void OnEnable()
    {
        PrendiReference();

        if (onEnable)
        {
            Appari();
        }
    }

    /// <summary>
    /// Requires a RectTransform on the object, since the anchored position is read from it.
    /// </summary>
    void PrendiReference()
    {
        trans = GetComponent<Transform>();
        rotazioneIniziale = trans.rotation;
        rect = GetComponent<RectTransform>();
        posizioneIniziale = rect.anchoredPosition;
        scalaIniziale = trans.localScale;
        if (GetComponent<UnityEngine.UI.Image>())
        {
            opacitaIniziale = GetComponent<UnityEngine.UI.Image>().color.a;
        }
        else if (GetComponent<CanvasGroup>())
        {
            opacitaIniziale = GetComponent<CanvasGroup>().alpha;
        }
    }

    /// <summary>
    /// Inspector menu entries that act only in play mode; in edit mode they just log a warning.
    /// </summary>
    [ContextMenu("Appari")]
    public void TestaAppari()
    {
        if (Application.isPlaying)
        {
            Appari();
        }
        else
        {
            Debug.LogWarning("Vai in PlayMode!");
        }
    }

    [ContextMenu("Scompari")]
    public void TestaScompari()
    {
        if (Application.isPlaying)
        {
            Scompari(disattivaAllUscita);
        }
        else
        {
            Debug.LogWarning("Vai in PlayMode!");
        }

    }
    /// <summary>
    /// Takes the largest delay and the largest duration separately over the enabled effects, then
    /// adds them, so the result is an upper bound on when the last tween ends. For example, scale
    /// with delay 0.5 and time 0.2 plus opacity with delay 0 and time 1 gives 1.5 s, even though
    /// everything ends by 1.0 s. With no effect enabled the total is 0.
    /// </summary>
    void CalcolaTempoAnimazione(TipoAnimazione tipo)
    {
        float valoreMaxDelay = 0;
        float valoreMaxTempo = 0;

        if (tipo == TipoAnimazione.apparizione)
        {
            if (scalaAppari && delayScalaAppari > valoreMaxDelay)
            {
                valoreMaxDelay = delayScalaAppari;
            }
            if (opacitaAppari && delayOpacitaAppari > valoreMaxDelay)
            {
                valoreMaxDelay = delayOpacitaAppari;
            }
            if (movimentoAppari && delayMovimentoAppari > valoreMaxDelay)
            {
                valoreMaxDelay = delayMovimentoAppari;
            }
            if (rotazioneAppari && delayRotazioneAppari > valoreMaxDelay)
            {
                valoreMaxDelay = delayRotazioneAppari;
            }
            if (scalaAppari && tempoScalaAppari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoScalaAppari;
            }
            if (opacitaAppari && tempoOpacitaAppari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoOpacitaAppari;
            }
            if (movimentoAppari && tempoMovimentoAppari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoMovimentoAppari;
            }
            if (rotazioneAppari && tempoRotazioneAppari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoRotazioneAppari;
            }

            tempoTotaleApparizione = valoreMaxDelay + valoreMaxTempo;
        }
        else if (tipo == TipoAnimazione.scomparsa)
        {


            if (scalaScompari && delayScalaScompari > valoreMaxDelay)
            {
                valoreMaxDelay = delayScalaScompari;
            }
            if (opacitaScompari && delayOpacitaScompari > valoreMaxDelay)
            {
                valoreMaxDelay = delayOpacitaScompari;
            }
            if (movimentoScompari && delayMovimentoScompari > valoreMaxDelay)
            {
                valoreMaxDelay = delayMovimentoScompari;
            }
            if (rotazioneScompari && delayRotazioneScompari > valoreMaxDelay)
            {
                valoreMaxDelay = delayRotazioneScompari;
            }
            if (scalaScompari && tempoScalaScompari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoScalaScompari;
            }
            if (opacitaScompari && tempoOpacitaScompari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoOpacitaScompari;
            }
            if (movimentoScompari && tempoMovimentoScompari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoMovimentoScompari;
            }
            if (rotazioneScompari && tempoRotazioneScompari > valoreMaxTempo)
            {
                valoreMaxTempo = tempoRotazioneScompari;
            }

            tempoTotaleScomparsa = valoreMaxDelay + valoreMaxTempo;
        }
    }

    public void Appari()
    {
        if (animazioneInEntrata == false)
        {
            return;
        }

        // Any tween on the object, entry or exit, makes this call return, so overlapping requests
        // are dropped, not queued.
        if (LeanTween.isTweening(gameObject))
        {
            return;
        }

        // Activating the object runs OnEnable, which records the rest pose again before the start
        // values are applied; with onEnable set, that call has already shown it.
        if (gameObject.activeSelf == false)
        {
            gameObject.SetActive(true);
            if (onEnable && gameObject.activeInHierarchy)
            {
                return;
            }
        }

        // Computed before the tweens start so that the callback delay below uses the current
        // settings.
        CalcolaTempoAnimazione(TipoAnimazione.apparizione);



        if (scalaAppari)
        {
            // Each effect snaps to its start value straight away, so that value stays on screen
            // during the delay and the tween's first frame doesn't jump.
            trans.localScale = scalaInizialeAppari;
            LeanTween.scale(gameObject, scalaIniziale, tempoScalaAppari).setEase(easingScalaAppari).setDelay(delayScalaAppari).setIgnoreTimeScale(true);
        }

        if (opacitaAppari)
        {
            // The Image takes priority, so a CanvasGroup on the same object is ignored; with
            // neither component, opacity isn't animated.
            if (GetComponent<UnityEngine.UI.Image>())
            {
                UnityEngine.UI.Image img = GetComponent<UnityEngine.UI.Image>();
                img.color = new Color(img.color.r, img.color.g, img.color.b, opacitaInizialeAppari);
                LeanTween.alpha(GetComponent<RectTransform>(), 1, tempoOpacitaAppari).setEase(easingOpacitaAppari).setDelay(delayOpacitaAppari).setIgnoreTimeScale(true);
            }
            else if (GetComponent<CanvasGroup>())
            {
                CanvasGroup cGroup = GetComponent<CanvasGroup>();
                cGroup.alpha = opacitaInizialeAppari;
                LeanTween.alphaCanvas(cGroup, 1, tempoOpacitaAppari).setEase(easingOpacitaAppari).setDelay(delayOpacitaAppari).setIgnoreTimeScale(true);
            }
        }

        if (movimentoAppari)
        {
            rect.anchoredPosition = posizioneIniziale - vettoreMovimentoAppari;
            LeanTween.move(rect, posizioneIniziale, tempoMovimentoAppari).setEase(easingMovimentoAppari).setDelay(delayMovimentoAppari).setIgnoreTimeScale(true);
        }

        if (rotazioneAppari)
        {
            trans.eulerAngles = new Vector3(trans.eulerAngles.x, trans.eulerAngles.y, -gradiRotazioneAppari);
            LeanTween.rotate(GetComponent<RectTransform>(), gradiRotazioneAppari, tempoRotazioneAppari).setEase(easingRotazioneAppari).setDelay(delayRotazioneAppari).setIgnoreTimeScale(true);
        }

        // Scheduled through Invoker with the total computed above.
        if (callbackAppari != null)
        {
            Invoker.InvokeDelayed(CallbakAppari, tempoTotaleApparizione);
        }

    }
    /// <summary>
    /// Unlike Appari, there's no isTweening check and no snap to start values, so the exit tweens
    /// begin from whatever state the element is in.
    /// </summary>
    public void Scompari(bool disableOnEnd = true)
    {
        if (animazioneInUscita == false)
        {
            return;
        }

        CalcolaTempoAnimazione(TipoAnimazione.scomparsa);

        if (scalaScompari)
        {
            LeanTween.scale(gameObject, scalaFinaleScompari, tempoScalaScompari).setEase(easingScalaScompari).setDelay(delayScalaScompari).setIgnoreTimeScale(true);
        }

        if (opacitaScompari)
        {
            if (GetComponent<UnityEngine.UI.Image>())
            {
                LeanTween.alpha(GetComponent<RectTransform>(), opacitaFinaleScompari, tempoOpacitaScompari).setEase(easingOpacitaScompari).setDelay(delayOpacitaScompari).setIgnoreTimeScale(true);
            }
            else if (GetComponent<CanvasGroup>())
            {
                CanvasGroup cGroup = GetComponent<CanvasGroup>();
                LeanTween.alphaCanvas(cGroup, opacitaFinaleScompari, tempoOpacitaScompari).setEase(easingOpacitaScompari).setDelay(delayOpacitaScompari).setIgnoreTimeScale(true);
            }
        }

        if (movimentoScompari)
        {
            // The target is relative to the recorded rest position, not the current one, so an
            // exit started in the middle of an entry still ends in the same place.
            LeanTween.move(GetComponent<RectTransform>(), posizioneIniziale + vettoreMovimentoScompari, tempoMovimentoScompari).setEase(easingMovimentoScompari).setDelay(delayMovimentoScompari).setIgnoreTimeScale(true);
        }

        if (rotazioneScompari)
        {
            LeanTween.rotate(GetComponent<RectTransform>(), gradiRotazioneScompari, tempoRotazioneScompari).setEase(easingRotazioneScompari).setDelay(delayRotazioneScompari).setIgnoreTimeScale(true);
        }

        if (callbackScompari != null)
        {
            Invoker.InvokeDelayed(CallbakScompari, tempoTotaleScomparsa);
        }

        // Uses the same delay as the exit callback, so the reset and hide happen as the longest
        // exit tween finishes.
        if (disableOnEnd)
        {
            Invoker.InvokeDelayed(Disattiva, tempoTotaleScomparsa);
        }
    }

    /// <summary>
    /// Parameterless wrappers for Invoker; each one invokes every listener on its event.
    /// </summary>
    private void CallbakAppari()
    {
        callbackAppari.Invoke();
    }

    private void CallbakScompari()
    {
        callbackScompari.Invoke();
    }

    /// <summary>
    /// Resets before deactivating, so the element is hidden already in its rest pose and ready for
    /// the next entry.
    /// </summary>
    public void Disattiva()
    {
        Resetta();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Only writes a fixed message to the console.
    /// </summary>
    public void TESSST()
    {
        Debug.Log("sakdjk");
    }

}

/*
 * Turns one finger or one mouse button into gesture callbacks for this object. Each frame Update
 * reduces the input to press, keep and release flags and decides whether the pointer is on the
 * object: a raycast against this transform in World mode, and always in Screen mode. It then calls
 * OnPress, OnKeep and OnRelease with the clamped viewport position. Those methods update the
 * shared Tocco record and derive drag, tap, double tap and swipe from it, while premuto and
 * hasDragged carry the gesture state from press to release.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Touchable : MonoBehaviour {

	//enum
	public enum TipoInput { Screen, World };
	public enum SorgenteInput {Both, MouseOnly, TouchOnly};

	[Header ("Impostazioni")]
	public SorgenteInput sorgenteInput;
	public TipoInput tipoInput = TipoInput.World;
	[Tooltip("Può attraversare la UI? Default=no")]
	public bool passaAttraversoUI = false;
	[Tooltip ("Quale dito prendere in considerazione?")]
	public int indiceTocco = 0;
	[Tooltip ("Pulsanti del mouse permessi")]
	[Range(0,2)]public int mousePulsante = 0;
	[Tooltip("Valori in percentuale dello schermo (es. 0.1)")]
	public float sogliaDrag = 0.01f;
	[Tooltip("Valori in percentuale dello schermo (es. 0.1)")]
	public float sogliaSwipeDistanza = 0.03f;
	public float sogliaSwipeVelocita = 0.2f;
	[Tooltip("Tempo massimo per essere considerato")]
	public float sogliaSwipeTempo = 0.3f;
	public float sogliaTapTempo = 0.26f;
	public float sogliaTempoDoppioTap = 0.26f;
	public float sogliaDistanzaDoppioTap = 0.1f;
	[Tooltip("Seleziona solo se TipoInput==World")]
	public LayerMask layerMask;
	[Header ("World settings")]
	public float lunghezzaRaycast = 100f;


	[Tooltip("Il doppio tap sovrascrive il tap singolo?")]
	public bool doppioTapEscludeSingleTap = false;

	[Space (10)]
	[Header	("Variabili in Output")]
	/// <summary>
	/// class Tocco: contiene info del tocco:
	/// isOnGameObject
	/// posizioneInizialeWorld
	/// posizioneWorld
	/// posizioneFinaleWorld
	/// 
	/// posizioneIniziale
	/// posizione
	/// posizioneFinale
	/// delta
	/// 
	/// tempoTocco
	/// distanzaPercorsa
	/// VelocitaMedia()
	/// </summary>
	public Tocco tocco;

	[Header ("DEBUG")]
	public bool DEBUG_ON = false;
	public bool inputPress;
	public bool inputKeep;
	public bool inputRelease;

	[Space(10)]
	[Header ("Callback")]
	public EventoTocco onPress;
	public EventoTocco onKeep;
	public EventoTocco onRelease;
	public EventoTocco onBeginDrag;
	public EventoTocco onDrag;
	public EventoTocco onExit;
	public EventoTocco onEnter;
	public EventoTocco onTap;
	public EventoTocco onDoubleTap;
	public EventoTocco onFirstEnter;
	public EventoSwipe onSwipe;
    float deltaTime;
	//componenti locali da riempire
	Camera teleCamera;
	Vector3 coordinate;
	Transform trans;
    bool isFirstEnter = false;
    bool premuto=false;
    bool hasDragged = false;
    bool doubleTapEligible = false;
    EventSystem eventSystem;

    void Start ()
	{
		tocco=new Tocco(indiceTocco,gameObject);
		teleCamera = Camera.main;
		trans = transform;
        eventSystem = EventSystem.current;
    }

	//aggiornamento
	void Update ()
	{
        // Unscaled time, so tap and swipe timing keep working while Time.timeScale is 0.
        deltaTime = Time.unscaledDeltaTime;
        inputKeep=false;
        inputPress = false;
        inputRelease = false;
        // Any touch on screen takes this branch, so with MouseOnly the mouse is ignored while a
        // finger is down.
        if (Input.touchCount>0)
        { //touch
            if (sorgenteInput!=SorgenteInput.MouseOnly)
            {
                for (int i=0;i<Input.touchCount;i++)
                {
                    Touch touch = Input.GetTouch(i);
                    if (touch.fingerId == indiceTocco)
                    {
                        inputPress = touch.phase == TouchPhase.Began;
                        inputRelease = touch.phase == TouchPhase.Ended || touch.phase == TouchPhase.Canceled;
                        // Moved and Stationary count as keep; a canceled touch raises release.
                        inputKeep = !inputPress && !inputRelease;
                        break;
                    }
                    else
                    {
                        inputPress = false;
                        inputKeep = false;
                        inputRelease = false;
                    }
                }
            }
        }else if(Input.GetMouseButton(mousePulsante) || Input.GetMouseButtonUp(mousePulsante) || Input.GetMouseButtonDown(mousePulsante))
        { //mouse
            if (sorgenteInput != SorgenteInput.TouchOnly)
            {
                // On the frame the button goes down, GetMouseButton is also true, so OnPress and
                // OnKeep both run that frame; touch never sets press and keep together.
                inputPress = Input.GetMouseButtonDown(mousePulsante);
                inputKeep = Input.GetMouseButton(mousePulsante);
                inputRelease = Input.GetMouseButtonUp(mousePulsante);

            }
        }
        if (inputPress || inputKeep || inputRelease)
        {
            if (tipoInput == TipoInput.World)
            {
                Ray ray = teleCamera.ScreenPointToRay(GetPointerScreenPosition());
                {
                    if (passaAttraversoUI || (!passaAttraversoUI && !IsPointerOnUI()))
                    {
                        RaycastHit hit;
                        // Only a hit whose transform is this object counts, so a nearer collider
                        // in layerMask hides it. onEnter and onExit fire when isOnGameObject
                        // changes, and posizioneWorld keeps the last hit point while the pointer
                        // is off the object.
                        if (Physics.Raycast(ray, out hit, lunghezzaRaycast, layerMask) && hit.transform == trans)
                        {
                            if (!tocco.isOnGameObject)
                            {
                                OnEnter();
                            }
                            tocco.isOnGameObject = true;
                            tocco.posizioneWorld = hit.point;

                        }
                        else
                        {
                            if (tocco.isOnGameObject)
                            {
                                OnExit();

                            }
                            tocco.isOnGameObject = false;
                        }
                    }
                }
            }
            else
            {
                // In Screen mode the whole screen is the object.
                tocco.isOnGameObject = true;
            }

            coordinate = GetPointerNormalizedPosition();
            if (inputPress && tocco.isOnGameObject)
            {
                OnPress(coordinate);
            }
            // Keep and release run even when the press began elsewhere; only the drag, tap and
            // swipe checks need premuto.
            if (inputKeep)
            {
                OnKeep(coordinate);
                if (Vector3.Distance(tocco.posizione, tocco.posizioneIniziale) > sogliaDrag && premuto)
                {
                    if (!hasDragged)
                    {
                        OnBeginDrag();
                    }
                    if (tocco.delta != Vector3.zero)
                    {
                        OnDrag();
                    }
                }

            }
            if (inputRelease)
            {
                OnRelease(coordinate);
            }
        }
        else
        {
            // With no input the flag is cleared without OnExit, so the next press on the object
            // raises onEnter again.
            if (tocco.isOnGameObject)
            {
                tocco.isOnGameObject = false;
            }
        }
		
	}
	//funzioni private

	bool CheckMouseInput()
	{
		return Input.mousePresent;
	}

	Vector3 GetPointerScreenPosition ()
	{
		if (Input.touchCount > 0) {
			if (sorgenteInput != SorgenteInput.MouseOnly) {
				for (int i = 0; i < Input.touchCount; i++) {
					Touch touch = Input.GetTouch (i);
					if (touch.fingerId == indiceTocco) 
					{
						return touch.position;
					}
				}

			}
			// A missing finger, or the mouse under TouchOnly, yields the screen origin.
			return Vector3.zero;
		} else 
		{
            if (Input.GetMouseButton(mousePulsante) || Input.GetMouseButtonUp(mousePulsante) || Input.GetMouseButtonDown(mousePulsante))
            { //mouse
                if (sorgenteInput != SorgenteInput.TouchOnly)
                {
                    return Input.mousePosition;
                }
            }

        }
		return Vector3.zero;
	}

	Vector3 GetPointerNormalizedPosition ()
	{
		// Clamped to 0..1 on each axis, so a pointer outside the camera's view sticks to its edge.
		Vector3 pp = teleCamera.ScreenToViewportPoint (GetPointerScreenPosition ());
		pp.x = Mathf.Clamp (pp.x, 0, 1);
		pp.y = Mathf.Clamp (pp.y, 0, 1);
		return pp;
	}

	Vector3 GetPointerWorldPosition ()
	{
		return teleCamera.ScreenToWorldPoint (GetPointerScreenPosition ());
	}
	
	void OnPress (Vector3 pos)
	{
		if (DEBUG_ON)
        {
			ClearConsole();
		}
		DebugPrint ("Press");
        // Resets all per-gesture accumulators; the old positions equal the current ones so the first
        // keep frame has zero delta.
        tocco.tempoTocco = 0;
        tocco.posizione = pos;
		tocco.posizioneIniziale = pos;

		// In World mode posizioneWorld was set by this frame's raycast, so the gesture's world
		// start is the hit point on the object.
		tocco.posizioneInizialeWorld = tocco.posizioneWorld;

        tocco.oldPosizione = tocco.posizione;
        tocco.oldPosizioneWorld = tocco.posizioneWorld;

        tocco.tempoInizioTocco = Time.unscaledTime;

        tocco.distanzaPercorsa = 0;
		tocco.distanzaPercorsaWorld = 0;
        if (tocco.isOnGameObject) 
		{
			premuto = true;
			onPress.Invoke (tocco);
		}
	}

	void OnKeep (Vector3 pos)
	{
		DebugPrint ("Keep");
        // delta is the step between the two positions stored on earlier frames, taken before
        // posizione receives this frame's pos, so it trails the pointer by one frame.
        // distanzaPercorsa sums these steps in viewport units.
        tocco.delta = tocco.posizione - tocco.oldPosizione;
        tocco.distanzaPercorsa += tocco.delta.magnitude;
        tocco.oldPosizione = tocco.posizione;

        if (tipoInput==TipoInput.World)
        {
            tocco.deltaWorld = tocco.posizioneWorld - tocco.oldPosizioneWorld;
            tocco.distanzaPercorsaWorld += tocco.deltaWorld.magnitude;
            tocco.oldPosizioneWorld = tocco.posizioneWorld;
        }

		tocco.posizione = pos;
        // tempoTocco grows only on keep frames, so a touch that begins and ends with no frame
        // between gives 0.
        tocco.tempoTocco += deltaTime;
		onKeep.Invoke (tocco);
	}
		

	void OnRelease(Vector3 pos)
	{
        isFirstEnter = false;
        inputKeep = false;
		DebugPrint ("Release");

		tocco.posizioneFinale = pos;
		tocco.posizioneFinaleWorld = tocco.posizioneWorld;
		


		// Tap and swipe can both fire on the same release. A tap needs no drag and a hold under
		// sogliaTapTempo, for example 0.2 s against 0.26.
		if (premuto && !hasDragged && tocco.tempoTocco<sogliaTapTempo)
		{
			OnTap();
		}

		// A swipe needs a path longer than sogliaSwipeDistanza (for example 0.05 viewport units
		// against 0.03), a time within sogliaSwipeTempo and an average speed above
		// sogliaSwipeVelocita. Its direction is the straight line from start to end, in viewport
		// or world units depending on the mode.
		if (premuto && tocco.tempoTocco<sogliaSwipeTempo && tocco.distanzaPercorsa>sogliaSwipeDistanza
			&& tocco.tempoTocco<sogliaSwipeTempo && tocco.VelocitaMedia()>sogliaSwipeVelocita)
		{
			Vector3 posTemp = Vector3.zero;
            switch (tipoInput)
            {
                case TipoInput.Screen: posTemp = tocco.posizioneFinale - tocco.posizioneIniziale; break;
                case TipoInput.World: posTemp = tocco.posizioneFinaleWorld - tocco.posizioneInizialeWorld; break;
            }
			OnSwipe (posTemp);
		}
		// Release time and position are stored after the tap check, so OnTap still compares
		// against the previous gesture's values.
		tocco.tempoFineTocco = Time.unscaledTime;
		tocco.tempoTocco = 0f;
		premuto = false;
        hasDragged = false;
		tocco.posizioneFinalePreviousTocco = tocco.posizioneFinale;
		onRelease.Invoke (tocco);
	}

	void OnSwipe (Vector3 direzioneSwipe)
	{
		DebugPrint ("Swipe" + direzioneSwipe);
		onSwipe.Invoke (direzioneSwipe);
	}

	/// <summary>
	/// The first tap, or any tap after a double tap, only fires onTap and arms doubleTapEligible.
	/// An armed tap becomes a double tap when it lands within sogliaDistanzaDoppioTap of the last
	/// release point and began less than sogliaTempoDoppioTap after that release: a release at
	/// 10.00 s and a press at 10.15 s give 0.15 &lt; 0.26. A tap that fails these tests counts as a
	/// new first tap.
	/// </summary>
	void OnTap ()
	{
        if (!doubleTapEligible)
        {
			DebugPrint ("Tap");
			doubleTapEligible = true;
			onTap.Invoke (tocco); 
        }
        else if (Vector3.Distance (tocco.posizione, tocco.posizioneFinalePreviousTocco) < sogliaDistanzaDoppioTap
			&& (tocco.tempoInizioTocco - tocco.tempoFineTocco) < sogliaTempoDoppioTap) 
		{
			// When set, the second tap raises only onDoubleTap; otherwise onTap fires before it.
			if (doppioTapEscludeSingleTap)
            {
				OnDoubleTap ();
			} else {
				DebugPrint ("Tap");
				onTap.Invoke (tocco); 
				OnDoubleTap ();
			}
		} 
		else
        {
			DebugPrint ("Tap");
            doubleTapEligible = true;
			onTap.Invoke (tocco); 
        }

        
    }


    void OnDoubleTap()
    {
        DebugPrint("DoubleTap");
        onDoubleTap.Invoke(tocco);
        doubleTapEligible = false;
    }

    void OnBeginDrag ()
	{
		DebugPrint ("BeginDrag");
		hasDragged = true;
		onBeginDrag.Invoke (tocco);
	}

	void OnDrag ()
	{
		DebugPrint ("Drag");
		onDrag.Invoke (tocco);
	}

	void OnEnter ()
	{	
		DebugPrint ("Enter");
        // isFirstEnter is reset on each release, so onFirstEnter fires on the first entry of each
        // gesture, before onEnter.
        if (!isFirstEnter)
        {
            OnFirstEnter();
        }
		onEnter.Invoke (tocco);
	}

	void OnExit ()
	{
		DebugPrint ("Exit");
		onExit.Invoke (tocco);
	}
    void OnFirstEnter()
    {
        DebugPrint("FirstEnter");
        onFirstEnter.Invoke(tocco);
        isFirstEnter = true;
    }


    bool IsPointerOnUI()
    {   if (!eventSystem) { return false; }
        if (Input.touchCount > 0)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                if (sorgenteInput != SorgenteInput.MouseOnly)
                {
                    if (Input.GetTouch(i).fingerId == indiceTocco)
                    {
                        return eventSystem.IsPointerOverGameObject(indiceTocco);
                    }
                }
                else
                {
                    // Under MouseOnly any touch means the pointer is treated as off the UI.
                    return false;
                }
            }

        }
        else
        {
            if (Input.GetMouseButton(mousePulsante) || Input.GetMouseButtonUp(mousePulsante) || Input.GetMouseButtonDown(mousePulsante))
            { //mouse
                if (sorgenteInput != SorgenteInput.TouchOnly)
                {
                    // The EventSystem uses -1, -2 and -3 as pointer ids for the left, right and
                    // middle mouse buttons, which -mousePulsante - 1 yields for 0, 1 and 2.
                    return eventSystem.IsPointerOverGameObject(((-mousePulsante) - 1));
                }
            }

        }
        return false;


    }
    void DebugPrint (System.Object mess)
	{
		if (DEBUG_ON)
		{
			print (mess);
		}
	}

    void ClearConsole()
    {
    }
}

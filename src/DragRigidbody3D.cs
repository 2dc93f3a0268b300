using UnityEngine;

/// <summary>
/// Drags one touched rigidbody toward the finger with gravity off, then throws it toward the last
/// finger position on release or cancel.
/// </summary>
public class DragRigidbody3D : MonoBehaviour
{
    public int potenzaSegui;
    public float sogliaSegui;
    private bool segui;
    [Range(0, 1)]
    public float velocitaLerp;

    public float potenzaThrow, maxThrowSpeed;

    //variabili del touch
    private int numTocchi;
    private bool inputGiu;
    private bool inputSu;
    private bool inputOn;
    private Vector3 inputPosition;

    private Camera teleCamera;
    public LayerMask layerMask;
    public LayerMask layerMaskCancel;
    public bool canCancel;

    private Vector3 posizioneDragger;
    private Rigidbody myRigid;
    // Start is called before the first frame update
    void Start()
    {
        teleCamera = Camera.main;
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch touch = Input.GetTouch(0);
            // Began and Ended are recomputed only while exactly one finger is down; with zero or
            // two fingers Began is cleared and Ended keeps its last value.
            inputGiu = (touch.phase == TouchPhase.Began);
            inputOn = true;
            inputSu = (touch.phase == TouchPhase.Ended);
            inputPosition = new Vector3(touch.position.x, touch.position.y, 0f);
        }
        else
        {
            inputOn = false;
            inputGiu = false;
        }

        if (inputGiu)
        {
            Ray ray = teleCamera.ScreenPointToRay(inputPosition);
            RaycastHit hit;
            if(canCancel)
            {
                //risalire all'oggetto toccando con il raggio
                if (!Physics.Raycast(ray, out hit, 100f, layerMaskCancel))
                {
                    // With canCancel, a touch that first hits layerMaskCancel never picks anything
                    // up, even if a draggable object lies behind it.
                    if (Physics.Raycast(ray, out hit, 100f, layerMask))
                    {
                        //salvare l'oggetto toccato dentro 'myRigid'
                        if (hit.rigidbody)
                        {
                            myRigid = hit.rigidbody;
                            //disattivare la gravita
                            myRigid.useGravity = false;
                            //attivare flag che segua il tocco
                            segui = true;
                        }
                    }
                }
            }
            else
            {
                //risalire all'oggetto toccando con il raggio
                
                    if (Physics.Raycast(ray, out hit, 100f, layerMask))
                    {
                        //salvare l'oggetto toccato dentro 'myRigid'
                        if (hit.rigidbody)
                        {
                            myRigid = hit.rigidbody;
                            //disattivare la gravita
                            myRigid.useGravity = false;
                            //attivare flag che segua il tocco
                            segui = true;
                        }
                    }
                
            }
        }

        // Each frame the finger is down, a cancel-layer hit drops the object; Cancella clears
        // myRigid, so the target update below is skipped that frame.
        if (inputOn && myRigid)
        {
            if (canCancel)
            {
                Ray ray = teleCamera.ScreenPointToRay(inputPosition);
                RaycastHit hit;
                if (Physics.Raycast(ray, out hit, 100f, layerMaskCancel))
                {
                    Cancella();
                }
            }

            // The z of 0 passed to ScreenToWorldPoint puts the point at the camera's depth, then z
            // is forced to 0 so dragging stays on the z = 0 plane.
            posizioneDragger = teleCamera.ScreenToWorldPoint(inputPosition);
            posizioneDragger.z = 0f;
        }
        // All fingers lifting in one frame ends the drag too.
        if ((inputSu || Input.touchCount == 0) && myRigid)
        {
            Cancella();
        }
    }

    void Cancella()
    {
        // The throw speed grows with the distance to the finger. Example: 2 units apart with
        // potenzaThrow 5 gives 10, capped at maxThrowSpeed. The distance is never negative, so the
        // lower clamp has no effect.
        float modificatorePotenzaThrow = Mathf.Clamp(((posizioneDragger - myRigid.position).magnitude * potenzaThrow), -maxThrowSpeed, maxThrowSpeed);
        myRigid.velocity = (posizioneDragger - myRigid.position).normalized * modificatorePotenzaThrow;
        myRigid.useGravity = true;
        myRigid = null;
        segui = false;
        return;
    }

    private void FixedUpdate()
    {
        // Movement runs in FixedUpdate through MovePosition so the physics step moves the body,
        // easing it each step by the velocitaLerp fraction of the remaining gap.
        if(segui)
            Segui(posizioneDragger);
    }

    void Segui(Vector3 pos)
    {
        //governare il mio rigid
        myRigid.MovePosition(Vector3.Lerp(myRigid.position, pos, velocitaLerp));
    }
}

/*
 * Vibrates briefly at intervals while a single finger rests on the spinner's centre and the
 * spinner's angoloInerzia is above 5 in magnitude.
 */
using UnityEngine;

public class CentroSpinner : MonoBehaviour
{
    public Spinner spinner;
    int numTocchi;
    bool inputOn;
    Vector3 inputPosition;
    Camera teleCamera;
    public LayerMask layerMask;
    float velocita;
    float timer;
    public float sogliaTimer;

    private void Start()
    {
        teleCamera = Camera.main;
    }

    private void Update()
    {
        if (Input.touchCount == 1)
        {
            Touch tap = Input.GetTouch(0);
            inputOn = true;
            inputPosition = new Vector3(tap.position.x, tap.position.y, 0.0f);
        }
        else
        {
            inputOn = false;
        }

        velocita = spinner.angoloInerzia;
        // Time accumulates only while the ray hits layerMask within 100 units; with sogliaTimer at
        // 0.1, a 3 ms pulse fires about every 0.1 s of contact.
        if(inputOn && Mathf.Abs(velocita) > 5.0f)
        {
            Ray ray = teleCamera.ScreenPointToRay(inputPosition);
            RaycastHit hit;
            if (Physics.Raycast(ray, out hit, 100, layerMask))
            {
                timer += Time.deltaTime;
                if(timer > sogliaTimer)
                {
                    Singleton<Controller>.Instance.Vibra(3);
                    timer = 0.0f;
                }
            }
        }
    }
}

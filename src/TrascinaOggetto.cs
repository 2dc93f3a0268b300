/*
 * While a finger is on the screen, moves oggetto to the first touch's world position with its z
 * set to z. On the first frame of a touch it can also vibrate and play a sound.
 */
using UnityEngine;

public class TrascinaOggetto : MonoBehaviour
{
    public Transform oggetto;
    public float z;
    Camera teleCamera;
    public float vibrazione;
    public AudioClip audioclip;

    private void Awake()
    {
        teleCamera = Camera.main;
    }

    void Update()
    {
        if (Input.touchCount > 0)
        {
            Touch _touch = Input.touches[0];

            // vibrazione
            if (vibrazione > 0)
            {
                if (_touch.phase == TouchPhase.Began)
                {
                    // vibrazione is truncated to a whole number here, so 40.7 is passed as 40.
                    Singleton<Controller>.Instance.Vibra((long)vibrazione);
                }
            }

            if(audioclip)
            {
                if (_touch.phase == TouchPhase.Began)
                {
                    Singleton<GestoreSuoni>.Instance.Play(audioclip, 1f, 0.2f, 1f, (int)GestoreSuoni.Canale.Evento, true);
                }
            }

            // trascina
            oggetto.position = teleCamera.ScreenToWorldPoint(
            new Vector3(_touch.position.x, _touch.position.y, 0));
            // Only x and y are kept from the conversion; z is replaced by the field so the object
            // stays on a fixed depth.
            oggetto.position = new Vector3(oggetto.position.x, oggetto.position.y, z);
        }
    }
}

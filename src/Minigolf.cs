/*
 * Handles minigolf shots from touch callbacks. OnPress on the ball resets it to the spawner and
 * arms a shot. OnKeep aims from the drag point and sizes the arrow to the power, and Lancia fires
 * the ball on release. FixedUpdate caps the ball's speed at 70. A hole trigger calls TriggerBuca,
 * which scores a point, resets the ball and moves the hole to the next position in posizioniBuche,
 * wrapping around at the end.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Minigolf : MonoBehaviour
{
    public Rigidbody pallina;
    public Transform spawer;
    public TrailRenderer sciaPallina;
    public Transform freccia;
    public Transform traiettoria;

    public ParticleSystem particelleVittoria;
    public TextMesh scrittaPunti;
    int punti = 0;

    Vector3 direzioneLancio;
    public float potenza;

    public AudioClip applauso;

    public Transform buca;
    public Transform[] posizioniBuche;

    int indiceBuca = 0;
    public bool isOnGameObject;

    public Transform trigger;

    public void Lancia(Tocco tocco)
    {
        // A shot fires only if the release is over the object and a press armed it. Clearing the
        // flag means one press gives one shot.
        if (tocco.isOnGameObject && isOnGameObject)
        {
            trigger.localScale = Vector3.one * 40;
            isOnGameObject = false;
            freccia.gameObject.SetActive(false);
            traiettoria.gameObject.SetActive(false);
            pallina.velocity = direzioneLancio * potenza;

        }
    }

    public void OnKeep(Tocco tocco)
    {
        if (!isOnGameObject)
        {
            return;
        }

        if (!traiettoria.gameObject.activeSelf)
        {
            traiettoria.gameObject.SetActive(true);
        }

        // The aim runs from the touch back to the spawner, so dragging away from the ball shoots
        // the other way, like a slingshot.
        direzioneLancio = spawer.position - tocco.posizioneWorld;
        // Twice the drag length is remapped from the 0 to 10 range onto a power of 5 to 8.
        // Anything above 8 is cut back to 8 below.
        potenza = GarvedexFramework.Map(direzioneLancio.magnitude * 2, 0, 10, 5, 8);

        if (potenza > 8)
        {
            potenza = 8;
        }

        // The arrow's length goes from 1 at minimum power to 7 at maximum power.
        freccia.localScale = new Vector3(1, 1, GarvedexFramework.Map(potenza, 5, 8, 1, 7));
        // The arrow is turned opposite to the launch direction, and the trajectory marker is
        // turned along it.
        freccia.forward = -GarvedexFramework.AzzeraAsse(direzioneLancio.normalized, Asse.y);
        traiettoria.forward = GarvedexFramework.AzzeraAsse(direzioneLancio.normalized, Asse.y);
    }

    void FixedUpdate()
    {
        if (pallina.velocity.magnitude > 70)
        {
            // ClampMagnitude keeps the direction while limiting the speed to 70.
            pallina.velocity = Vector3.ClampMagnitude(pallina.velocity, 70);
        }
    }

    public void OnPress(Tocco tocco)
    {
        if (tocco.isOnGameObject)
        {
            trigger.localScale = Vector3.one * 80;
            isOnGameObject = true;
            ResetPalla();
        }

    }

    public void ResetPalla()
    {
        freccia.gameObject.SetActive(true);
        freccia.localScale = Vector3.one;

        pallina.transform.position = spawer.position;
        pallina.velocity = Vector3.zero;
        pallina.transform.rotation = Quaternion.identity;
        pallina.angularVelocity = Vector3.zero;
        // The trail is cleared here and again on the next frame by ResetScia, so points recorded
        // during the teleport frame are also dropped.
        sciaPallina.Clear();
        StartCoroutine(ResetScia());
    }

    IEnumerator ResetScia()
    {
        sciaPallina.Clear();
        yield return null;
        sciaPallina.Clear();
    }

    public void TriggerBuca(string tag)
    {
        if (pallina.velocity.magnitude < 200)
        {
            Buca();
        }
    }

    public void Buca()
    {
        Singleton<GestoreSuoni>.Instance.Play(applauso);
        particelleVittoria.Play();
        ResetPalla();
        punti += 1;
        scrittaPunti.text = punti.ToString();
        indiceBuca += 1;

        // Wraps to the first hole after the last one. Example: with 3 positions, the index goes 1,
        // 2, 0.
        if (indiceBuca >= posizioniBuche.Length)
        {
            indiceBuca = 0;
        }

        buca.position = posizioniBuche[indiceBuca].position;
    }
}

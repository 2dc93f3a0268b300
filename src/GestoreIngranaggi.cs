/*
 * Reads the crank's direction around its pivot as a 0–360 angle and sets each gear's z rotation
 * from it, scaled by that gear's damping. It also sums the angle travelled and plays a click with
 * a vibration each time the sum passes sogliaSuono.
 */
using UnityEngine;

public class GestoreIngranaggi : MonoBehaviour
{
    public AudioClip suono;
    public float angolo;
    private float angoloFake;
    public Transform manovella;
    public Transform pernoManovella;

    public Transform[] ingranaggi;
    public float[] damping;

    public float velocitaManovella;

    public float angoliSomma;
    public float oldAngolo;
    public Rigidbody2D manovellaRigid;
    public float sogliaSuono;
    float timer;

    // Update is called once per frame
    void Update()
    {
        if (timer < 10f)
            timer += Time.deltaTime;

        Vector3 direction = manovella.position - pernoManovella.position;
        angoloFake = Vector2.Angle(Vector2.up, new Vector2(direction.x, direction.y));
        angolo = angoloFake;
        // Vector2.Angle only spans 0–180; the cross product's sign picks the side. A crank
        // pointing right gives z < 0 and stays at 90, while pointing left gives z > 0 and becomes
        // 270.
        if (Vector3.Cross(Vector3.up, new Vector3(direction.x, direction.y)).z > 0)
           angolo = 360 - angolo;

        // The change is taken the short way, so crossing the 0/360 boundary adds only the travel.
        angoliSomma += Mathf.Abs(Mathf.DeltaAngle(oldAngolo, angolo));
        // For the first 0.1 s the sum is discarded, because oldAngolo starts at 0 and the first
        // frame would count a false jump.
        if (timer < 0.1f)
            angoliSomma = 0f;

        if(angoliSomma > sogliaSuono)
        {
            Singleton<GestoreSuoni>.Instance.Play(suono, 1f, 0.1f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
            Singleton<Controller>.Instance.Vibra(5);
            angoliSomma = 0;
        }
        oldAngolo = angolo;

        for (int i = 0; i < ingranaggi.Length; i++)
        {
            // Each gear's turn is scaled by its damping: damping 0.5 at angolo 90 gives z = 315.
            ingranaggi[i].eulerAngles = new Vector3(ingranaggi[i].eulerAngles.x, ingranaggi[i].eulerAngles.y, 360 - angolo * damping[i]);
        }

        velocitaManovella = manovellaRigid.velocity.magnitude;
    }
}

/*
 * Plays a random clip from suoni when a collision is hard enough, and calls Vibra on the
 * Controller. The volume rises with the impact speed: an impact speed of 10 gives a volume of 2.
 */
using UnityEngine;

public class SuonoOnCollision : MonoBehaviour
{
    public AudioClip[] suoni;
    [Tooltip("Velocita all'impatto per emettere il suono")]
    public float sogliaRumore;
    public float randomPitch = 0.28f;
    private void OnCollisionEnter(Collision collision)
    {
        if(collision.relativeVelocity.magnitude>sogliaRumore)
        {
            float volumeDaImpatto = (collision.relativeVelocity.magnitude / 5);
            // The last int argument, Random.Range(0,1), always yields 0 because the integer
            // overload excludes its maximum.
            Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0,suoni.Length)], 1f,randomPitch, volumeDaImpatto,Random.Range(0,1), false);
            Singleton<Controller>.Instance.Vibra(3);
        }
    }


}

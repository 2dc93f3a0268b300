/*
 * Plays a clack when a 2D collision is faster than sogliaRumore, louder for harder hits.
 */
using UnityEngine;

public class CannaBamboo : MonoBehaviour 
{
    public float sogliaRumore;
    public AudioClip suono;
    public float randomPitch = 0.28f;

    void OnCollisionEnter2D(Collision2D collision)
    {
        if (collision.relativeVelocity.magnitude > sogliaRumore)
        {
            // Volume is speed over 5, so a 2.5 impact plays at 0.5.
            float volume = collision.relativeVelocity.magnitude / 5.0f;
            Singleton<GestoreSuoni>.Instance.Play(suono, 1.0f, randomPitch, volume, Random.Range(0, 1), false);
        }
    }

}

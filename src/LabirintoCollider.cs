/*
 * Whenever any 2D collider enters this trigger, the win sound plays on the Evento channel and a
 * new maze is generated.
 */
using UnityEngine;

public class LabirintoCollider : MonoBehaviour
{

    public Labirinto labirinto;
    public AudioClip suonoVittoria;
    private void OnTriggerEnter2D(Collider2D other)
    {
        Singleton<GestoreSuoni>.Instance.Play(suonoVittoria, 1, 0, 1, (int)GestoreSuoni.Canale.Evento);
        labirinto.GeneraPuzzle();
    }
}

using UnityEngine;

/// <summary>
/// A die: its colliders (ColliderDado) ask it for the rolling sound on a fast hit.
/// </summary>
public class Dado : MonoBehaviour
{
    public AudioClip[] suoni;
    public float randomPitch = 0.28f;

    public void Rumore()
    {
        Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0, suoni.Length)], 1f, randomPitch, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        Singleton<Controller>.Instance.Vibra(3);
    }
}

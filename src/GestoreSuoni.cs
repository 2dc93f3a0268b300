/*
 * Plays a clip on one AudioSource from canali, picked by index, where the Canale values name
 * indices 0 and 1. Pitch and volume are set on every call.
 */
using UnityEngine;

public class GestoreSuoni : Singleton<GestoreSuoni>
{
    public enum Canale { SoundFx, Evento }

    public AudioSource[] canali;

    public void Play(AudioClip clip, float pitch = 1f, float randomPitch = 0f, float volume = 1f, int channel = 0, bool waitForComplete = false)
    {
        // With waitForComplete set, a request is dropped rather than cutting off a clip that is
        // still playing on that channel.
        if (waitForComplete) { if (canali[channel].isPlaying) return; }

        // Example: pitch 1 with randomPitch 0.1 gives a value between 0.9 and 1.1.
        pitch = pitch + Random.Range(-randomPitch, randomPitch);
        canali[channel].pitch = pitch;
        canali[channel].volume = volume;
        canali[channel].clip = clip;
        canali[channel].Play();
    }
}

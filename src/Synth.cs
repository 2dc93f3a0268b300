/*
 * Turns the screen into a touch synthesizer. Each finger index drives its own speaker: its height
 * sets the volume, and its column sets the pitch. Eight columns of width 0.125 span the screen,
 * and each column's rectangle grows while it is touched and shrinks each frame. Volumes fade out
 * only when no finger is down.
 */
using UnityEngine;

public class Synth : MonoBehaviour
{
    float[] volume;
    float[] wantedVolume;
    public float velocitaFadeOut, velocitaFadeIn;
    public float velocitaFadeOutRettangoli, velocitaFadeInRettangoli;
    public AudioSource[] speaker;
    public Transform pointer;
    public RectTransform[] rettangoli;

    /// <summary>
    /// The volume arrays must be at least as long as rettangoli, and speaker must have a slot for
    /// every simultaneous touch. Update indexes all of them by touch index or rectangle index.
    /// </summary>
    private void Start()
    {
        volume = new float[speaker.Length];
        wantedVolume = new float[speaker.Length];
       
    }

    void Update()
    {
        float larghezzaColonna = 12.5f/100f;
        if (Input.touchCount>0)
        {           
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch tocco = Input.GetTouch(i);
                // The target volume ranges from 0.05 at the bottom of the screen to 1.05 at the
                // top.
                wantedVolume[i] = 0.05f + (tocco.position.y / Screen.height);
                // velocitaFadeIn is a fixed fraction applied each frame, not scaled by time.
                volume[i] = Mathf.Lerp(volume[i], wantedVolume[i], velocitaFadeIn);
                float y = (tocco.position.y / Screen.height);
                float x = (tocco.position.x / Screen.width);
                // For example, x = 0.3 falls in column 2 (0.3 / 0.125 = 2.4, truncated).
                int rettangoloDaEspandere = (int)(x / larghezzaColonna);
                rettangoli[rettangoloDaEspandere].sizeDelta = new Vector2(rettangoli[rettangoloDaEspandere].sizeDelta.x, Mathf.Lerp(rettangoli[rettangoloDaEspandere].sizeDelta.y, 100f + y * 1000f, velocitaFadeInRettangoli));              
                // The columns map to steps of a major scale in semitones: 0, 2, 4, 5, 7, 9, 11,
                // 12, 14.
                float nota = -1;
                if (rettangoloDaEspandere == 0)
                {
                    nota = 0;
                }
                if (rettangoloDaEspandere == 1)
                {
                    nota = 2;
                }
                if (rettangoloDaEspandere == 2)
                {
                    nota = 4;
                }
                if (rettangoloDaEspandere == 3)
                {
                    nota = 5;
                }
                if (rettangoloDaEspandere == 4)
                {
                    nota = 7;
                }
                if (rettangoloDaEspandere == 5)
                {
                    nota = 9;
                }
                if (rettangoloDaEspandere == 6)
                {
                    nota = 11;
                }
                if (rettangoloDaEspandere == 7)
                {
                    nota = 12;
                }
                if (rettangoloDaEspandere == 8)
                {
                    nota = 14;
                }
                // The pitch is measured relative to note 4. Column 2 gives 2^0 = 1, and column 0
                // gives 2^(-4/12), about 0.79. nota is a float, so the division is not truncated.
                speaker[i].pitch = Mathf.Pow(2,(nota - 4)/12);
            }
        }
        else
        {
            for (int i = 0; i < volume.Length; i++)
            {
                if (volume[i]>=0)
                {
                    // Volumes fall by velocitaFadeOut per second and stop once they are below
                    // zero.
                    volume[i] -= Time.deltaTime * velocitaFadeOut;
                }
            }
        }       
        for (int i = 0; i < rettangoli.Length; i++)
        {
            if (rettangoli[i].sizeDelta.y>=0)
            {
                rettangoli[i].sizeDelta = new Vector2(rettangoli[i].sizeDelta.x, rettangoli[i].sizeDelta.y-Time.deltaTime* velocitaFadeOutRettangoli);
            }          
            // The speaker volume is written for each rectangle index, even when no touch is down.
            speaker[i].volume = volume[i];
        }
    }
}

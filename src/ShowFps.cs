/*
 * Sets the target frame rate once, either the platform default or 60. Then, every frequenza
 * seconds, it writes the current frames per second into this object's Text.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowFps : MonoBehaviour
{
    public bool bloccaFps;
    public float frequenza;
    private Text testo;
    private float timer;

    void Start()
    {
        if (bloccaFps == false)
        {
            // A value of -1 asks Unity for the platform's default rate.
            Application.targetFrameRate = -1;
        }
        else
        {
            Application.targetFrameRate = 60;
        }

        if(GetComponent<Text>())
        {
            testo = GetComponent<Text>();
        }
        else
        {
            print("ShowFPS: Aggiungi un text component."); 
        }
    }

  
    void Update()
    {
        if (timer < frequenza)
        {
            timer = timer + Time.deltaTime;
        }
        else
        {
         // Only the last frame's duration is used, with no averaging: a 0.02 s frame prints 50,
         // and fractions are truncated.
         testo.text = ((int)(1 / Time.deltaTime)).ToString();  
         timer = 0;  
        }
    }
}

/*
 * Pulses the object's scale between its starting scale and scalaFinale times it, using unscaled
 * time.
 */
using UnityEngine;

public class Scala : MonoBehaviour
{
    public float scalaFinale;
    public float velocita;
    private Transform trans;
    private Vector3 scalaIniziale;
    
    private void Start() 
    {
        trans = GetComponent<Transform>();
        scalaIniziale = trans.localScale;
    }

    void Update()
    {
        // Lerp clamps t to 0..1, so the negative half of the sine holds the factor at 1:
        // scalaFinale 1.2 swells to 1.2 and back, then rests.
        trans.localScale = scalaIniziale * Mathf.Lerp(1, scalaFinale, Mathf.Sin(Time.unscaledTime * velocita));
    }
}

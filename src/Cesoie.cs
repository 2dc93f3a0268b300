/*
 * Each object entering the shears' trigger adds a cut, calls Emetti and is deactivated so it
 * cannot count twice.
 */
using UnityEngine;

public class Cesoie : MonoBehaviour
{
    public TagliaErba scriptTagliaErba;
    void OnTriggerEnter (Collider other)
    {
        scriptTagliaErba.filiTagliati++;
        scriptTagliaErba.Emetti(true);
        other.gameObject.SetActive(false);
    } 
}

/*
 * Spins the object about its local z axis at velocita degrees per second, independent of frame
 * rate.
 */
using UnityEngine;

public class Rotazione : MonoBehaviour
{
    public float velocita;
    private Transform trans;

    private void Awake() 
    {
        trans = GetComponent<Transform>();
    }

    void Update()
    {
        trans.Rotate(0, 0, velocita * Time.deltaTime);
    }
}

/*
 * Makes a die's collider call Dado.Rumore when it enters a trigger while moving above sogliaSuono.
 */
using UnityEngine;

public class ColliderDado : MonoBehaviour
{
    public Dado dado;
    public float sogliaSuono;

    Vector3 oldPosition;
    public float velocita;


    private void Update()
    {
        velocita = Vector3.Distance(transform.position, oldPosition);
        // Distance moved this frame times deltaTime times 1000: 0.05 units in a 0.016 s frame
        // gives 0.8.
        velocita *= Time.deltaTime * 1000.0f;

        oldPosition = transform.position;
    }

    void OnTriggerEnter(Collider other)
    {
        if(velocita > sogliaSuono)
        {
            dado.Rumore();
        }
    }
}

/*
 * At Start, replaces the global 3D physics gravity with the vector set in the inspector.
 */
using UnityEngine;

public class GravitySetter : MonoBehaviour
{
    public Vector3 vettoreGravita;

    void Start()
    {
        Physics.gravity = vettoreGravita;
    }
}

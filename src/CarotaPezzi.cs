/*
 * Lists a carrot's piece rigidbodies in the order Carota releases them.
 */
using UnityEngine;

public class CarotaPezzi : MonoBehaviour
{
    public Rigidbody[] pezziCarota;
}

/*
 * Inspector-set holder for a bubble material and bubble objects, with no behaviour.
 */
using UnityEngine;

public class Bolle : MonoBehaviour {

    public Material materialeBolle;
    public GameObject[] bolle;
}

/*
 * Sets 2D gravity from the device's tilt, scaled by gravita, with a constant extra pull downwards.
 */
using UnityEngine;

public class GestoreBamboo : MonoBehaviour
{
    public Rigidbody2D[] canne;
    public float gravita = 9.81f;

    private void Update()
    {
        Vector2 forzaGravita = new Vector2(Input.acceleration.x, Input.acceleration.y);
        // Gravity changes only when either axis reads above 0.1; flatter readings keep the last
        // value.
        if(Mathf.Abs(forzaGravita.x) > .1f || Mathf.Abs(forzaGravita.y) > .1f)
            Physics2D.gravity = new Vector2(forzaGravita.x * gravita, forzaGravita.y * gravita - 1.5f);
    }
}

/*
 * Caps a 3D rigidbody's speed at maxSpeed in every physics step by rescaling the velocity, which
 * keeps its direction.
 */
using UnityEngine;

public class LimitSpeed : MonoBehaviour
{
    public Rigidbody rigid;

    public float maxSpeed = 200f;

    /// <summary>
    /// Reset runs when the component is added or reset in the editor, and it fills rigid from the
    /// same object.
    /// </summary>
    private void Reset()
    {
        rigid = GetComponent<Rigidbody>();
    }
    private void FixedUpdate()
    {
        if (rigid.velocity.magnitude > maxSpeed)
        {
            rigid.velocity = rigid.velocity.normalized * maxSpeed;
        }
    }
}

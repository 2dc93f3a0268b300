/*
 * Counts presses on the peas of a pod. When premuti reaches the number of piselli, the reset
 * coroutine adds a pod, drops the object to y -15, and raises the shown counter by one. It then
 * puts the object 35 units higher and tweens it back to its start height, clears premuti and calls
 * Alza on every pea.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GestorePisello : MonoBehaviour
{
    public Pisello[] piselli;
    public int premuti = 0;
    public int baccelli = 0;
    public TextMesh contatore;
    Vector3 startPosition;

    private void Start()
    {
        startPosition = transform.position;
    }

    public void PremiPisello()
    {
        premuti += 1;

        if (premuti >= piselli.Length)
        {
            Resetta();
        }
    }

    public void Resetta()
    {
        StartCoroutine(ResettaCoroutine());
    }

    public IEnumerator ResettaCoroutine()
    {
        baccelli += 1;
        yield return new WaitForSeconds(.3f);
        LeanTween.moveY(this.gameObject, -15, 0.3f);
        yield return new WaitForSeconds(.3f);
        // The counter text must already hold an integer, because int.Parse throws on anything
        // else.
        contatore.text = "" + (int.Parse(contatore.text) + 1);

        transform.position += Vector3.up * 35;
        LeanTween.moveY(this.gameObject, startPosition.y, 0.3f);
        premuti = 0;
        for (int i = 0; i < piselli.Length; i++)
        {
            piselli[i].Alza();
        }


    }
}

/*
 * A bubble-wrap cell that checks every touch each frame while intact, pops when a touch lands on
 * its collider, swaps to a random broken sprite and reports the pop to its manager; Rigenera later
 * restores it.
 */
using UnityEngine;

public class BollaImballaggio : MonoBehaviour
{
    public GestoreBubbleWrap gestoreBolle;
    public bool scoppiata;
    public SpriteRenderer spriteRenderer;
    public int numero;
    public Collider2D coll;
    public Camera teleCamera;

    /// <summary>
    /// num indexes gestoreBolle.spriteBolleSane, so it must be within that array.
    /// </summary>
    public void Inizializza(int num)
    {
        numero = num;
        spriteRenderer.sprite = gestoreBolle.spriteBolleSane[numero];
    }

    private void Update()
    {
        if(!scoppiata)
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Vector3 touchWorldPosition = teleCamera.ScreenToWorldPoint(Input.GetTouch(i).position);
                Vector2 touchPosition = new Vector2(touchWorldPosition.x, touchWorldPosition.y);
                // OverlapPoint returns a single collider, so the bubble pops only when its own
                // collider is the one reported at that point.
                if (coll == Physics2D.OverlapPoint(touchPosition))
                {
                    Scoppia();
                    break;
                }
            }
        }
    }

    public void Scoppia()
    {
        numero = Random.Range(0, gestoreBolle.spriteBolleRotte.Length);
        scoppiata = true;
        spriteRenderer.sprite = gestoreBolle.spriteBolleRotte[numero];
        gestoreBolle.AumentaScoppio();
    }

    public void Rigenera(int num)
    {
        scoppiata = false;
        spriteRenderer.sprite = gestoreBolle.spriteBolleSane[num];
    }
}

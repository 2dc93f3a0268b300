/*
 * Handles one pressable pea. A click on it, or a pointer moving over it with the left button held,
 * presses it once. Pressing swaps the sprite, plays a sound, vibrates, shows the bullet and tweens
 * it to traiettoriaBullet, then tells gestorePisello. Alza undoes this so the pea can be pressed
 * again.
 */
using UnityEngine;

public class Pisello : MonoBehaviour
{
    public bool premuto;
    public Sprite spriteAlzato, spritePremuto;
    public Transform piselloBullet;
    public Transform traiettoriaBullet, startPositionBullet;
    public AnimationCurve curvaAnimazione;
    public float velocitaBullet;
    public AudioClip suono;
    SpriteRenderer spriteRenderer;
    public GestorePisello gestorePisello;


    void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void OnMouseDown()
    {
        if (!premuto)
        {
            Premuto();
        }
    }

    /// <summary>
    /// This lets a press spread across peas when the held pointer drags over them.
    /// </summary>
    void OnMouseOver()
    {
        if (Input.GetMouseButton(0))
        {
            if (!premuto)
            {
                Premuto();

            }
        }
    }

    void Premuto()
    {
        premuto = true;
        spriteRenderer.sprite = spritePremuto;
        Singleton<GestoreSuoni>.Instance.Play(suono, 1f, 0.1f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        Singleton<Controller>.Instance.Vibra(7);
        piselloBullet.gameObject.SetActive(true);
        // The bullet moves to the trajectory point over velocitaBullet seconds, with timing shaped
        // by curvaAnimazione.
        LeanTween.move(piselloBullet.gameObject, traiettoriaBullet.position, velocitaBullet).setEase(curvaAnimazione);
        gestorePisello.PremiPisello();
    }

    public void Alza()
    {
        premuto = false;
        spriteRenderer.sprite = spriteAlzato;
        // The bullet goes back to its start point and is hidden, ready for the next press.
        piselloBullet.position = startPositionBullet.position;
        piselloBullet.gameObject.SetActive(false);
    }




}

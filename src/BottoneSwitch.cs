/*
 * Flips a UI image between two sprites on each CambiaSprite call; any sprite other than spriteOff,
 * even none, becomes spriteOff.
 */
using UnityEngine;
using UnityEngine.UI;

public class BottoneSwitch : MonoBehaviour
{
    public Sprite spriteOff;
    public Sprite spriteOn;
    public Image immagine;

    public void CambiaSprite()
    {
        if(immagine.sprite == spriteOff)
        {
            immagine.sprite = spriteOn;
        }
        else
        {
            immagine.sprite = spriteOff;
        }
    }
}

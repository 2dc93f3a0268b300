/*
 * Runs a mandala colouring page. Start turns on one random variant in each of three rings. Colora
 * toggles a tapped Image between the active colour and white and remembers its previous colour for
 * one undo step. SendColor takes the active colour from a swatch and moves the selector onto it,
 * and Scala zooms the content.
 */
using UnityEngine;
using UnityEngine.UI;

public class Mandala : MonoBehaviour
{
    public Color coloreAttivo;
    public Transform content;
    public GameObject[] primoGirone;
    public GameObject[] secondoGirone;
    public GameObject[] terzoGirone;
    public RectTransform selettoreColore;
    public  GameObject pulsanteUndo;
    Image lastImage;
    Color lastColor;

    // Start is called before the first frame update
    void Start()
    {
        GeneraMandala();
    }

    public void GeneraMandala()
    {
        // Random.Range(0, 3) returns 0, 1 or 2, so each ring array needs at least three entries.
        int indice = Random.Range(0, 3);
        primoGirone[indice].SetActive(true);
        indice = Random.Range(0, 3);
        secondoGirone[indice].SetActive(true);
        indice = Random.Range(0, 3);
        terzoGirone[indice].SetActive(true);
    }

    public void Colora(Image img)
    {
        Singleton<Controller>.Instance.Vibra(6);
        lastImage = img;
        lastColor = img.color;
        if (img.color == coloreAttivo)
        {
            img.color = Color.white;
        }
        else
        {
            img.color = coloreAttivo;
        }
        pulsanteUndo.SetActive(true);
    }

    /// <summary>
    /// Only one step is stored, so a second Undo reapplies the same saved colour to the same image.
    /// </summary>
    public void Undo()
    {
        lastImage.color = lastColor;
        pulsanteUndo.SetActive(false);
    }

    public void SendColor(Image img)
    {
        coloreAttivo = img.color;
        selettoreColore.anchoredPosition = img.GetComponent<RectTransform>().anchoredPosition;
    }

    public void Scala(float scala)
    {
        content.localScale = Vector3.one * scala;
    }
}

/*
 * Builds a random book for the page-flip component and refreshes its page indicators. CreaLibro
 * fills bookPages with an even number of sprites, from 100 to 200. These are a front cover, a
 * fixed first spread, random pages that are mostly printed, a blank left page and a back cover. AA
 * runs once at Start. It vibrates, shows the spread number, plays a page sound except on the
 * cover, and shows, hides and slides the two side markers according to progress through the book.
 */
using UnityEngine;
using UnityEngine.UI;

public class Libro : MonoBehaviour
{

    public Book book;
    public Text testo;
    public AudioClip[] suoni;
    public RectTransform posSotto;
    public RectTransform posSopra;
    public RectTransform sottoSX;
    public RectTransform sottoDX;
    public Sprite copertina;
    public Sprite pagSXvuota;
    public Sprite pagDXvuota;
    public Sprite pagSX;
    public Sprite pagDX;
    public Sprite copertinaBack;

    // Start is called before the first frame update
    void Start()
    {
        // Turns multi-touch off for the whole app, not just for this component.
        Input.multiTouchEnabled = false;
        CreaLibro();
        AA();
    }

    public void CreaLibro()
    {
        // The upper bound is excluded, so the draw is 100 to 199. Odd counts are then rounded up,
        // so 151 becomes 152.
        int numeroPagine = Random.Range(100, 200);
        if (numeroPagine % 2 != 0) { numeroPagine += 1; }
        book.bookPages = new Sprite[numeroPagine];

        book.bookPages[0] = copertina;
        book.bookPages[1] = pagSXvuota;
        book.bookPages[2] = pagDX;
        book.bookPages[numeroPagine - 1] = copertinaBack;
        book.bookPages[numeroPagine - 2] = pagDXvuota;

        // Indices 3 to Length-3 are random. Even indices get right-hand sprites and odd ones
        // left-hand sprites, each printed with 80% odds and blank otherwise.
        for (int i = 3; i < numeroPagine - 2; i++)
        {
            if (i % 2 == 0)
            {
                if (Random.value < 0.8)
                {
                    book.bookPages[i] = pagDX;
                }
                else
                {
                    book.bookPages[i] = pagDXvuota;
                }
            }
            else
            {
                if (Random.value < 0.8)
                {
                    book.bookPages[i] = pagSX;
                }
                else
                {
                    book.bookPages[i] = pagSXvuota;
                }
            }
        }
    }

    public void AA()
    {
        Singleton<Controller>.Instance.Vibra(6);

        // Two pages make one spread. Example: currentPage 0 shows 1, and currentPage 4 shows 3.
        testo.text = ((book.currentPage / 2) + 1).ToString();

        if (book.currentPage != 0)
        {
            Singleton<GestoreSuoni>.Instance.Play(suoni[Random.Range(0, suoni.Length)],1F,.1f);
        }

        // The left marker is hidden on the cover and on the first spread.
        if (book.currentPage == 0 || book.currentPage == 2)
        {
            sottoSX.gameObject.SetActive(false);
        }
        else
        {
            if (!sottoSX.gameObject.activeSelf) { sottoSX.gameObject.SetActive(true); }
        }


        // The right marker is hidden on the last spread and at the very end of the book.
        if (book.currentPage == book.bookPages.Length || book.currentPage == book.bookPages.Length - 2)
        {
            sottoDX.gameObject.SetActive(false);
        }
        else
        {

            if(!sottoDX.gameObject.activeSelf){ sottoDX.gameObject.SetActive(true);}
        }


        // Progress is currentPage divided by the page count. Example: with 120 pages at page 60, t
        // is 0.5. The left marker moves from posSopra toward posSotto, and the right marker moves
        // the opposite way.
        sottoSX.anchoredPosition = new Vector2(sottoSX.anchoredPosition.x, Mathf.Lerp(posSopra.anchoredPosition.y, posSotto.anchoredPosition.y, (float)book.currentPage / book.bookPages.Length));
        sottoDX.anchoredPosition = new Vector2(sottoDX.anchoredPosition.x, Mathf.Lerp(posSotto.anchoredPosition.y, posSopra.anchoredPosition.y, (float)book.currentPage / book.bookPages.Length));
    }
}

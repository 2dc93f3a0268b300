// Small replacement of the outside Book page-curl asset, written for this project: only the page data; the host or the user turns pages by setting currentPage.
using UnityEngine;

public class Book : MonoBehaviour
{
    public Sprite[] bookPages;
    public int currentPage;
}

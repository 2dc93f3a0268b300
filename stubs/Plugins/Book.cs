// Small replacement of the outside Book page-curl asset, written for this project: the page data and the page
// turn that the user's drag on the book makes, one spread at a time; after each turn it raises OnFlip.
using UnityEngine;
using UnityEngine.Events;

public class Book : MonoBehaviour
{
    public Sprite[] bookPages;
    public int currentPage;
    public UnityEvent OnFlip = new UnityEvent();

    /// <summary>The next spread; refused once the back cover is shown.</summary>
    public void TurnForward() => Turn(2);
    /// <summary>The spread before; refused on the cover.</summary>
    public void TurnBack() => Turn(-2);

    void Turn(int pages)
    {
        if (currentPage + pages < 0 || currentPage + pages > bookPages.Length) return;
        currentPage += pages;
        OnFlip.Invoke();
    }
}

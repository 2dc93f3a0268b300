/*
 * Runs a petal-plucking toy. Start gives every petal one random colour from colori and records
 * each petal's starting world position and rotation. Strappa counts a pluck and plays a
 * pitch-varied sound through the shared sound manager. Update watches the visibili flags, and once
 * all of them are false, ResetPetali recolours the petals, marks them visible, restores their
 * recorded poses with physics stopped, and grows the container back from zero scale. Nothing here
 * sets a flag to false, so other code must do it, using the same indices as petali.
 */
using UnityEngine;

public class GestoreMargherita : MonoBehaviour
{
    public AudioClip suono;
    public Color[] colori;
    public GameObject[] petali;
    public GameObject containerPetali;
    public int strappati = 0;

    Vector3[] posizioniIniziali;
    Quaternion[] rotazioniIniziali;
    /// <summary>
    /// Entry i belongs to petali[i]. Start sizes the array from petali.Length and sets every entry
    /// to true.
    /// </summary>
    public bool[] visibili;
    bool tuttiNascosti = false;

    void Start()
    {
        Colora();
        visibili = new bool[petali.Length];
        for (int i = 0; i < visibili.Length; i++)
        {
            visibili[i] = true;
        }
        posizioniIniziali = new Vector3[petali.Length];
        rotazioniIniziali = new Quaternion[petali.Length];
        for (int i = 0; i < petali.Length; i++)
        {
            // Poses are captured in world space, so ResetPetali can restore the same spot even
            // though the petals get reparented.
            posizioniIniziali[i] = petali[i].transform.position;
            rotazioniIniziali[i] = petali[i].transform.rotation;
        }
    }

    public void ResetPetali()
    {
        Colora();
        for (int i = 0; i < visibili.Length; i++)
        {
            visibili[i] = true;
        }
        tuttiNascosti = false;
        strappati = 0;
        for (int i = 0; i < petali.Length; i++)
        {
            // Each petal is moved back under this object while its pose and physics are reset,
            // then placed under the container again at the end of the loop.
            petali[i].transform.SetParent(this.transform);
            petali[i].transform.position = posizioniIniziali[i];
            petali[i].transform.rotation = rotazioniIniziali[i];
            petali[i].GetComponent<Rigidbody2D>().gravityScale = 0;
            petali[i].GetComponent<Rigidbody2D>().velocity = Vector2.zero;
            // Each petal gets sortingOrder 1 or 2 with equal odds, so the overlap order changes
            // every round.
            if (Random.value < 0.5f)
            {
                petali[i].GetComponent<SpriteRenderer>().sortingOrder = 2;
            }
            else
            {
                petali[i].GetComponent<SpriteRenderer>().sortingOrder = 1;
            }
            petali[i].transform.SetParent(containerPetali.transform);
        }
        // The container collapses to zero and tweens to full scale over half a second, so the new
        // flower grows in.
        containerPetali.transform.localScale = Vector3.zero;
        LeanTween.scale(containerPetali, Vector3.one, .5f);
    }

    public void Strappa()
    {
        strappati += 1;
        Singleton<GestoreSuoni>.Instance.Play(suono, 1, .1f);
    }

    void Colora()
    {
        // One colour is drawn per round and shared by all petals. Random.Range with ints excludes
        // its upper bound, so any index from 0 to Length-1 can come up.
        Color c = colori[Random.Range(0, colori.Length)];
        for (int i = 0; i < petali.Length; i++)
        {
            petali[i].GetComponent<SpriteRenderer>().color = c;
        }
    }

    void Update()
    {
        // The flag is rebuilt from scratch each frame. An empty visibili counts as all hidden, so
        // it would reset on every frame.
        tuttiNascosti = true;
        for (int i = 0; i < visibili.Length; i++)
        {
            if (visibili[i])
            {
                tuttiNascosti = false;
            }
        }
        if (tuttiNascosti)
        {
            ResetPetali();
            Debug.Log("SS");
        }
    }
}

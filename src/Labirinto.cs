/*
 * Resets the maze. GeneraPuzzle puts the ball at its start with zero velocity, deactivates all
 * pieces, then activates one random top piece and one random bottom piece. It runs at Start and
 * again from the context menu.
 */
using UnityEngine;

public class Labirinto : MonoBehaviour
{
    public GameObject[] pezziSopra;
    public GameObject[] pezziSotto;

    public GameObject pallina;
    public Transform partenzaPallina;

    void Start()
    {
        GeneraPuzzle();
    }

    [ContextMenu("s")]
    public void GeneraPuzzle()
    {
        pallina.transform.position = partenzaPallina.position;
        pallina.GetComponent<Rigidbody2D>().velocity = Vector2.zero;

        TogliPezzi();

        // Random.Range with ints excludes its upper bound, so any index from 0 to Length-1 can be
        // chosen.
        int indice = Random.Range(0, pezziSopra.Length);
        int indice2 = Random.Range(0, pezziSotto.Length);

        pezziSopra[indice].SetActive(true);
        pezziSotto[indice2].SetActive(true);

    }

    void TogliPezzi()
    {
        for (int i = 0; i < pezziSopra.Length; i++)
        {
            if (pezziSopra[i].activeSelf) { pezziSopra[i].SetActive(false); }
            // The same index runs over pezziSotto, so pezziSotto must be at least as long as
            // pezziSopra.
            if (pezziSotto[i].activeSelf) { pezziSotto[i].SetActive(false); }
        }
    }
}

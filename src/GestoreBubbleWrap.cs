/*
 * Lays out a staggered grid of bubble objects under this transform, counts pops, and after every
 * bubble has popped plays applause and restores all of them with fresh random sprites once a
 * realtime delay has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GestoreBubbleWrap : MonoBehaviour
{
    public int xRighe;
    public int yColonne;

    public GameObject[] bolle;
    public BollaImballaggio[] bolleImballaggio;

    public GameObject prefabBolla;

    public float tempoRigenerazione;

    public float marginTop;
    public float marginLeft;

    public float distanzaX, distanzaY;

    public int scoppiate;
    int scoppiateTotale;

    public int bolleDaGenerare;

    public Sprite[] spriteBolleSane, spriteBolleRotte;

    public TextMesh scrittaBolle;

    public AudioClip[] suoniBolla;
    public AudioClip suonoApplauso;
    // Start is called before the first frame update
    public void Start()
    {
        Genera();
    }
    public void Genera()
    {
        // Even rows hold yColonne bubbles and odd rows one fewer, and there are xRighe/2 odd rows.
        // With 5 rows and 4 columns: 20 − 2 = 18 = 4+3+4+3+4.
        bolleDaGenerare = xRighe * yColonne - xRighe / 2;
        bolle = new GameObject[bolleDaGenerare];
        bolleImballaggio = new BollaImballaggio[bolleDaGenerare];
        int numBolla = 0;
        for (int i = 0; i < xRighe; i++)
        {
            int numeroBolle = yColonne;
            if(i % 2 != 0)
            {
                numeroBolle -= 1;
            }
            for (int j = 0; j < numeroBolle; j++)
            {
                CreaBolla(numBolla, i, j);
                numBolla++;
            }
        }
    }
    public void CreaBolla(int numBolla, int riga, int colonna)
    {
        // Rows step along y and columns along x; odd rows shift right by half a column to
        // interleave.
        Vector3 posizioneBolla = new Vector3(marginLeft + colonna * distanzaX, marginTop + riga * distanzaY);
        if (riga % 2 != 0)
        {
            posizioneBolla += Vector3.right * (distanzaX / 2);
        }
        bolle[numBolla] = Instantiate(prefabBolla, posizioneBolla, Quaternion.identity);
        bolle[numBolla].GetComponent<Transform>().SetParent(transform);

        bolleImballaggio[numBolla] = bolle[numBolla].GetComponent<BollaImballaggio>();
        bolleImballaggio[numBolla].Inizializza(Random.Range(0, spriteBolleSane.Length));
    }

    public void AumentaScoppio()
    {
        Singleton<Controller>.Instance.Vibra(3);
        scoppiateTotale++;
        scrittaBolle.text = scoppiateTotale.ToString();
        scoppiate++;
        Singleton<GestoreSuoni>.Instance.Play(suoniBolla[Random.Range(0, suoniBolla.Length)], 1f, 0.05f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        // scoppiate counts pops since the last restore and triggers it; scoppiateTotale keeps
        // rising for the display.
        if (scoppiate >= bolleDaGenerare)
        {
            StartCoroutine(RigeneraBolle());
        }
    }

    public IEnumerator RigeneraBolle()
    {
        // Cleared before the wait, so pops during the delay count towards the next round.
        scoppiate = 0;
        Singleton<GestoreSuoni>.Instance.Play(suonoApplauso, 1f, 0f, 1f, (int)GestoreSuoni.Canale.SoundFx, false);
        yield return new WaitForSecondsRealtime(tempoRigenerazione);
        for (int i = 0; i < bolleDaGenerare; i++)
        {
            bolleImballaggio[i].Rigenera(Random.Range(0, spriteBolleSane.Length));
        }
        yield break;
    }
}

using UnityEngine;

/// <summary>
/// A lily pad that regrows at its start position with a random size, rotation, colours and optional
/// flower each time it leaves the view.
/// </summary>
public class Ninfea : MonoBehaviour
{
	//Generazione colori
    public Color[] coloriNinfea;
    public Color[] coloriFiore;

	//Fiore
    public GameObject fiore;

	//Tutte le parti che devono cambiare colore al rinascere
    public SpriteRenderer spriteFoglia;
    public SpriteRenderer spriteFiore;

	//Elementi di gioco
    private Transform trans;
    private Vector3 posIniziale;
    public AudioClip suonoCollisione;

	//Start
    void Start()
    {
        trans = GetComponent<Transform>();
        posIniziale = trans.position;
        Genera();
    }

	//Calls when this object is no more visible in game
    void OnBecameInvisible()
    {
        gameObject.SetActive(false); //Disattivo oggetto
        // Nasci calls Genera, which reactivates the object 0.3 s later.
        Invoke("Nasci", 0.3f); //Genero il nuovo dopo 0.3s
    }

	//Calls When this object collides with something
    void OnCollisionEnter2D(Collision2D collision)
    {
        // Sound and vibration fire only for impacts faster than 2 units per second.
        if (collision.relativeVelocity.magnitude > 2) //Se la velocità è superiare ai 2f
        {
            GestoreSuoni.Instance.Play(suonoCollisione, 1, 0.2f, 1, (int)GestoreSuoni.Canale.Evento); //Gestore audio
            Controller.Instance.Vibra(15); //Effetto Vibrazione
        }
    }

	//Nasce una nuova ninfea nelle stesso punto del livello
    void Nasci()
    {
        trans.position = posIniziale;
        Genera();
    }

	//Questa ninfea nascendo genera delle opzioni di design randomiche
    void Genera()
    {
        // Starting from zero makes the 0.5 s tween grow the pad from nothing to size s.
        trans.localScale = Vector3.zero; //La dimenzione del livello diventa 0 per fare l'ingrandimento
        float s = Random.Range(0.45f, 0.7f); //Dimensione finale
        LeanTween.scale(gameObject, new Vector3(s, s, s), 0.5f).setEase(LeanTweenType.easeInCirc); //Animo il nascere del livello
        // Random.value lies in [0,1], so about 30% of pads have no flower.
        if (Random.value > 0.7f) //Ho il 30% di probbilità di nacsere senza fiore
        {
            fiore.SetActive(false);
        }
        else
        {
            // The int Random.Range excludes its max. An empty colour array makes this index throw.
            spriteFiore.color = coloriFiore[Random.Range(0, coloriFiore.Length)]; //Scelgo color randomico
            fiore.SetActive(true);
        }
        spriteFoglia.color = coloriNinfea[Random.Range(0, coloriNinfea.Length)]; //Scelgo color randomico
        // Rotation only around z, between 0 and 359 degrees.
        trans.eulerAngles = new Vector3(0, 0, Random.Range(0f, 359f)); //Scelgo Rotazione randomica
        gameObject.SetActive(true); //Confermo l'attivazione dell'oggetto
    }
}

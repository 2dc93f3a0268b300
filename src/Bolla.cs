using System;
using UnityEngine.SceneManagement;
using UnityEngine;


/// <summary>
/// A pulsing bubble that pops when touched, then comes back at a random spot.
/// </summary>
public class Bolla : MonoBehaviour
{
	// Velocità dell'animazione
	public float velocitaAnimazione;
	// Treshold della bolla
	private float treshold;

	// Indice della bolla
	public int indice;
	// Tempo che impiega ad animarsi e a scomparire
	public float tempoAnimazione;

	// Il proprio collider
	private Collider2D col;

	// Suoni utilizzabili dalla bolla. Vengono scelti a caso e randomizzati
	public AudioClip[] suoni;
	
	private SpriteRenderer _renderer;
	private MaterialPropertyBlock _propBlock;

	private Vector3 scalaIniziale;

	/* ----- Funzioni Unity ----- */

	void Awake()
	{
		_propBlock = new MaterialPropertyBlock();
		_renderer = GetComponent<SpriteRenderer>();
	}


	void Start ()
	{
		// Assegno il collider
		col = GetComponent<Collider2D>();
		scalaIniziale = this.transform.localScale;
	}

	void Update ()
	{
		// Calcolo la scala da usare per l'animazione
		this.transform.localScale = scalaIniziale + (scalaIniziale / 10) * Mathf.Sin(Time.time * velocitaAnimazione);

		// Applica il Treshold al materiale
		_renderer.GetPropertyBlock(_propBlock);
		// A property block sets _Threshold on this renderer without creating a new material
		// instance.
		_propBlock.SetFloat("_Threshold", treshold);
		_renderer.SetPropertyBlock(_propBlock);

		//Controllo a quali bolle puntano i tocchi
		if (Input.touchCount > 0)
		{
			// Questo for serve se tocco tutte quante le bolle assieme
			for (int i = 0; i < Input.touchCount; i++)
			{
				// Salto i tocchi che non sono appena iniziati o in movimento
				if (Input.GetTouch(i).phase != TouchPhase.Began && Input.GetTouch(i).phase != TouchPhase.Moved) continue;

				// Prendo tutti i tocchi presenti e converto la loro posizione in coordinate 2d
				var touchPos = Camera.main.ScreenToWorldPoint(Input.GetTouch(i).position);

				var touch2DPos = new Vector2(touchPos.x, touchPos.y);

				// Se la posizione dei tocchi è all'interno di una bolla vedo se è quella giusta
				if (col == Physics2D.OverlapPoint(touch2DPos))
				{
					GestoreSuoni.Instance.Play(suoni[UnityEngine.Random.Range(0, suoni.Length)], 1, 0.1f, 1, (int)GestoreSuoni.Canale.SoundFx, false);
					Scompari();
					Controller.Instance.Vibra(13);
				}
			}
		}
	}

	/* ----- Funzioni private ----- */

	// Fa sparire la bolla in modo animato
	private void Scompari()
	{
		// The collider is turned off first, so touches during the animation cannot pop the bubble
		// again.
		col.enabled = false;
		// _Threshold is tweened from 0 to 1 over tempoAnimazione, and Update passes it to the
		// shader each frame.
		LeanTween.value(gameObject,
			updateValueExampleCallback, 0, 1, tempoAnimazione).setEase(LeanTweenType.easeOutCirc).setOnComplete(Scomparsa); 
	}

	void updateValueExampleCallback(float val)
	{
		treshold = val;
	}

	// Fa riapparire la bolla e imposta il suo collider come accendibile. Inoltre riporta a 0 la treshold.
	private void Scomparsa()
	{
		// Imposto la nuova posizione
		this.transform.position = new Vector3(UnityEngine.Random.Range(-2.5f,2.5f),-6,0);
		col.enabled = true;
		treshold = 0;
	}
}

using UnityEngine;
using System.Collections;

//Se applicato su un oggetto con sprite renderer
public class MotionBlurSprite : MonoBehaviour
{
	[HideInInspector] public float tempoScia; //tempo scia

	//Dentro la spriteContainer vi saranno tutti gli spriteRenderer in base al numero di samples
	[Range(1, 25)] public int samples = 5; //numero samples

	//Attributi per il funzionamento dello script
	private SpriteRenderer spriteRenderer; //spriteRederer
	private Sprite sprite; //Sprite renderer sprite
	private Transform trans; //Il tranform 

	private GameObject spriteContainerObj; //Contenitore degli spriteRenderer
	private Transform spriteContainer; //Transform dei samples di spriteRenderer

	//samples di spriteRenderers divisi per componente
	private GameObject[] samplesObj;
	private SpriteRenderer[] samplesSprite;
	private Transform[] samplesTrans;

	//Memorizzatori di ultime posizioni
	private Vector3 posizioneVecchia;
	private Quaternion rotazioneVecchia;
	private Vector3 scalaVecchia;

	//Variabili per il funzionamento del motion blur
	private bool[] isFading; //un bool per ogni sample di sprite
	private Coroutine[] coroutines; //una coroutine per ogni sample di sprite

	//START
	void Start()
	{
		//Setup istanze
		spriteRenderer = GetComponent<SpriteRenderer>();
		sprite = spriteRenderer.sprite;
		trans = GetComponent<Transform>();

		//Setup Contenitore
		spriteContainerObj = new GameObject();
		spriteContainer = spriteContainerObj.GetComponent<Transform>();
		// The container goes under the sprite's parent, not the sprite, so the samples stay behind
		// instead of moving with it.
		spriteContainer.SetParent(trans.parent); //Spostiamo il contenitore dos lo stesso contenitore dello sprite principale

		//Setup posizioni
		posizioneVecchia = trans.position;
		scalaVecchia = trans.localScale;
		rotazioneVecchia = trans.rotation;

		//Setup array di attributi
		isFading = new bool[samples];
		// samples is read only here. Changing it after Start does not resize the arrays.
		coroutines = new Coroutine[samples];

		samplesObj = new GameObject[samples];
		samplesSprite = new SpriteRenderer[samples];
		samplesTrans = new Transform[samples];
		for (int i = 0; i < samples; i++)
		{
			samplesObj[i] = new GameObject();
			samplesSprite[i] = samplesObj[i].AddComponent<SpriteRenderer>();
			samplesSprite[i].sprite = sprite;
			samplesTrans[i] = samplesObj[i].GetComponent<Transform>();
			samplesTrans[i].localScale = trans.localScale;
			// worldPositionStays false keeps the copied localScale relative to the container.
			samplesTrans[i].SetParent(spriteContainer, false);
			samplesSprite[i].sortingLayerName = spriteRenderer.sortingLayerName;
			// Samples draw just below the main sprite: with sortingOrder 10 and 5 samples they get
			// 9 down to 5.
			samplesSprite[i].sortingOrder = spriteRenderer.sortingOrder - 1 - i;
		}
	}

	//UPDATE
	void Update()
	{
		//Nascondiamo i samples se visibili
		if (samplesSprite[0].enabled)
		{
			// Samples are enabled and disabled together, so checking the first one suffices. Each
			// frame of drawn samples lasts only until the next Update.
			for (int i = 0; i < samples; i++)
			{
				samplesSprite[i].enabled = false;
			}
		}

		//Aggiorniamo solo se lo sprite si sta muovendo
		if (trans.position != posizioneVecchia || scalaVecchia != trans.localScale || trans.rotation != rotazioneVecchia)
		{
			// Samples are redrawn only when position, scale or rotation changed since the last
			// frame.
			for (int i = 0; i < samples; i++)
			{
				if (LeanTween.isTweening(samplesObj[i]))
				{
					LeanTween.cancel(samplesObj[i]);
				}

				// A sample still fading is stopped before it is repositioned.
				if (isFading[i])
				{
					StopCoroutine(coroutines[i]);
				}

				// With 5 samples this gives 0.01, 0.21, 0.41, 0.61, 0.81. It is both the lerp
				// fraction and the opacity, so samples nearer the current pose are more opaque,
				// and none reaches 1.
				float alfa = (float)i / samples + 0.01f;
				samplesTrans[i].position = Vector3.Lerp(posizioneVecchia, trans.position, alfa);
				samplesTrans[i].localScale = Vector3.Lerp(scalaVecchia, trans.localScale, alfa);
				samplesTrans[i].rotation = Quaternion.Lerp(rotazioneVecchia, trans.rotation, alfa);
				samplesSprite[i].color = new Color(spriteRenderer.color.r, spriteRenderer.color.g, spriteRenderer.color.b, alfa);
				samplesSprite[i].enabled = true;
			}
		}

		//Aggiorniamo gli ultimi valori memorizzati per effettuare un altro calcolo al prossimo frame
		posizioneVecchia = trans.position;
		// Stored after drawing so the next frame compares against this frame's transform.
		scalaVecchia = trans.localScale;
		rotazioneVecchia = trans.rotation;
	}

	//Coroutine per il fade
	private IEnumerator Disattiva(int i)
	{
		// Fades the sample out over tempoScia seconds, then deactivates its GameObject.
		isFading[i] = true; //Stiamo creando un fade

		LeanTween.alpha(samplesObj[i], 0, tempoScia); //Effetto fade del sample

		yield return new WaitForSeconds(tempoScia);

		samplesObj[i].SetActive(false); //Disabilitiamo il sample

		isFading[i] = false; //Non abbiamo un fade attivo al momento
	}
}

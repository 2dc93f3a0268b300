using UnityEngine;
using System.Collections;

/// <summary>
/// Fish tween back and forth between the limits. A tap on the glass scares nearby fish, and
/// dragging the food makes fish within 2 units stop and face it. pesciSkin and velocitaPesci need
/// the same length as pesci.
/// </summary>
public class Acquario : MonoBehaviour {
	// Trasform del cibo
	// E' lui che viene muoso dalla posizione del tocco
	public Transform ciboTrans;
	// Trasform di servizio del cibo
	// E' solo un oggetto di scena. Serve nell'animazione della scatola
	public Transform ciboScatola;

	// ParticleSystem del cibo. Viene fatto partire quando viene impostato isFeeding a true
	private ParticleSystem ciboParticle;
	// Variabile usata x capire se il giocatore sta dando da mangiare
	private bool isFeeding;

	//Suoni
	public AudioClip suonoTap;
	public AudioClip suonoCibo;

	// SkinnedMeshRenderer dell'acquario di cui andiamo a modificare la BlendShape per animare l'onda
	public SkinnedMeshRenderer acquarioOndoso;
	// Skin da usare per l'acquario
	public Material[] sfondiAcquario;

	// Materiali da assegnare casualmente ai pesci
	public Material[] materiali;

	// Array di SkinnedMeshRenderer del pesce
	public SkinnedMeshRenderer[] pesciSkin;
	// Array di gameObject dei pesci da far muovere
	public GameObject[] pesci;
	// Array con le velocità con cui muovere i pesci
	public float[] velocitaPesci;
	// Velocità dell'onda dell'acquario
	public float velocitaOnde;

	// Array di flag per controllare se il pesce sta scappando
	public bool[] isFleeing;
	// Posizioni di spawn e valori massimi di camminata dei pesci
	public Transform limiteDx;
	public Transform limiteSx;

	// Array di Coroutine dei pesci. Ne usiamo una per ogni pesce
	private Coroutine[] coroutinePesce;
	// Array di Coroutine di scappa dei pesci. Ne usiamo una per ogni pesce
	private Coroutine[] coroutineScappa;

	// I 3 flag che contengono l'input
	// Il primo non sapevo se usarlo o meno, poi alla fine l'ho lasciato
	private int numTocchi;
	private bool inputGiu;
	private bool inputSu;
	private bool inputOn;

	// La posizione dell'input preso da Unity
	private Vector3 inputPosition;

	// Riferimento alla macchina fotografica
	private Camera teleCamera;

	// Layer Mask da attivare e disattivare in base a quello che deve fare l'input
	public LayerMask layerMaskVetro;
	public LayerMask layerMaskCibo;

	/* ----- Funzioni Unity ----- */
	void Start () {
		teleCamera = Camera.main;
		ciboParticle = ciboTrans.GetComponent<ParticleSystem>();

		// Riferimeento agli array
		coroutinePesce = new Coroutine[pesci.Length];
		coroutineScappa = new Coroutine[pesci.Length];
		isFleeing = new bool[pesci.Length];

		for (int i = 0; i < pesci.Length; i++){
			// Each fish starts in a random direction. The one heading towards +X is flipped first,
			// because a negative X scale faces +X here.
			if(Random.value > 0.5){
				coroutinePesce[i] = StartCoroutine(Cammina(i,-1));
			} else {
				CambiaScala(i,-1);
				coroutinePesce[i] = StartCoroutine(Cammina(i,1));
			}
			// Ogni pesce deve avere un colore casuale
			pesciSkin[i].material = materiali[Random.Range(0,materiali.Length)];
		}
	}

	void Update () {
		// Only a single touch is read as input.
		if (Input.touchCount == 1){
			Touch touch = Input.GetTouch(0);

			inputGiu = touch.phase == TouchPhase.Began;
			inputOn = true;
			inputSu = touch.phase == TouchPhase.Ended;
			inputPosition = new Vector3(touch.position.x, touch.position.y, 0f);
		} else {
			inputOn = false;
			inputGiu = false;
		}

		if(inputGiu){
			Ray raggio = teleCamera.ScreenPointToRay(inputPosition);
			RaycastHit hit;
			// Se ho toccato il vetro è un pezzo di gamplay
			if(Physics.Raycast(raggio, out hit, 100, layerMaskVetro)){
				Controller.Instance.Vibra(7);
				GestoreSuoni.Instance.Play(suonoTap,1,0.15f,1.0f,(int)GestoreSuoni.Canale.SoundFx,false);

				for (int i = 0; i < pesci.Length; i++){
					Vector3 targetPos = teleCamera.ScreenToWorldPoint(inputPosition);
					// Z is set to the fish depth so the 3-unit check measures only the gap on the
					// screen plane.
					targetPos.z = pesci[i].transform.position.z;
					// Fish that are already fleeing are skipped, so a second tap does not restart
					// their escape.
					if(Vector3.Distance(pesci[i].transform.position,targetPos) < 3 && !isFleeing[i]){
						coroutineScappa[i] = StartCoroutine(Scappa(i, teleCamera.ScreenToWorldPoint(inputPosition).x));
					}
				}
				// Altrimenti vediamo se ho toccato il cibo
			} else if(Physics.Raycast(raggio, out hit, 100, layerMaskCibo)){
				isFeeding = true;
				ciboParticle.Play();
			}
		}

		// Se posso dare da mangiare faccio muovere il cibo e i pesci
		if(inputOn && isFeeding){
			// Pos = posizine x del touch
			float pos = teleCamera.ScreenToWorldPoint(inputPosition).x;

			// Sposto il cibo con LERP sulla posizione del touch
			ciboTrans.position = new Vector3(Mathf.Lerp(
				ciboTrans.position.x,
				pos,
				0.5f
			),ciboTrans.position.y,ciboTrans.position.z);

			/* Animazioni del cibo */
			// Applico un play ad un AudioSource. Sono in loop
			GestoreSuoni.Instance.Play(suonoCibo,1,0.1f,1.0f,(int)GestoreSuoni.Canale.Evento,true);
			// Faccio MoonWalk alla posizione y del cibo
			ciboScatola.localPosition = new Vector3(ciboScatola.localPosition.x,
				0.87f + Mathf.Sin(Time.time * 20) * 0.5f,ciboScatola.localPosition.z);

			// Per ogni pesce vicino al cibo lo giro verso il cibo e lo fermo a mangiare
			for (int i = 0; i < pesci.Length; i++){
				if(Mathf.Abs(pesci[i].transform.position.x - pos) < 2){
					Mangia(i, pos);
				}
			}
		}

		// A fine input reimposto tutto prima dell'altro
		if(inputSu && isFeeding){
			isFeeding = false;
			ciboParticle.Stop();
		}

		// Animo pesci e acquario portando la Blend Shape da 0 a 100 in modo da creare un oscillazione
		acquarioOndoso.SetBlendShapeWeight(0,(1+Mathf.Sin(Time.time * velocitaOnde))*50);
		for (int i = 0; i < pesci.Length; i++){
			pesciSkin[i].SetBlendShapeWeight(0,(1+Mathf.Sin(Time.time * velocitaPesci[i] * 0.7f))*50);
		}
	}

	/* ----- Funzioni Coroutine ----- */
	private IEnumerator Cammina(int numeroPesce, int direzione){
		// The target is ±|limiteDx.x|, so the path is symmetric about x = 0. The tween lasts
		// velocitaPesci seconds, so a larger value means a slower fish.
		LeanTween.moveX(pesci[numeroPesce],Mathf.Abs(limiteDx.position.x) * direzione, velocitaPesci[numeroPesce]);
		yield return new WaitForSeconds(velocitaPesci[numeroPesce]);
		CambiaScala(numeroPesce, direzione);
		// The new handle is stored so Scappa can stop the walk.
		coroutinePesce[numeroPesce] = StartCoroutine(Cammina(numeroPesce,direzione * (-1)));
	}

	// Fa scappare il pesce
	private IEnumerator Scappa(int numeroPesce, float pos){
		isFleeing[numeroPesce] = true;
		// The walk coroutine and its tween are stopped before the escape tween, so they do not
		// fight over the position.
		StopCoroutine(coroutinePesce[numeroPesce]);
		LeanTween.cancel(pesci[numeroPesce]);

		// distanza is the distance to the nearer limit, at least 1. The escape lasts 3 / distanza
		// seconds, so 1.5 units gives 2 s, 6 units gives 0.5 s and a fish at a limit takes 3 s.
		float distanza = Mathf.Abs(pesci[numeroPesce].transform.position.x - limiteDx.position.x);
		if(Mathf.Abs(pesci[numeroPesce].transform.position.x - limiteSx.position.x) < distanza){
			distanza = Mathf.Abs(pesci[numeroPesce].transform.position.x - limiteSx.position.x);
		}
		distanza = Mathf.Max(distanza, 1f);

		// A fish at or right of the tap escapes towards limiteDx; otherwise it goes towards
		// limiteSx.
		if(pesci[numeroPesce].transform.position.x >= pos){
			CambiaScala(numeroPesce, -1);
			LeanTween.moveX(pesci[numeroPesce],limiteDx.position.x, 3f / Mathf.Abs(distanza));
			yield return new WaitForSeconds(3f / Mathf.Abs(distanza));
			coroutinePesce[numeroPesce] = StartCoroutine(Cammina(numeroPesce,1));
		}
		else {
			CambiaScala(numeroPesce, 1);
			LeanTween.moveX(pesci[numeroPesce],limiteSx.position.x, 3f / Mathf.Abs(distanza));
			yield return new WaitForSeconds(3f / Mathf.Abs(distanza));
			coroutinePesce[numeroPesce] = StartCoroutine(Cammina(numeroPesce,-1));
		}
		// The flag is cleared only after the escape wait, so taps during the escape leave this
		// fish alone.
		isFleeing[numeroPesce] = false;
	}

	// Gira il pesce nella direzione indicata
	private void CambiaScala(int numeroPesce,int direzione){
		// Only the sign of the X scale changes; its size is kept.
		pesci[numeroPesce].transform.localScale = new Vector3(Mathf.Abs(pesci[numeroPesce].transform.localScale.x) * direzione,pesci[numeroPesce].transform.localScale.y,pesci[numeroPesce].transform.localScale.z);
	}

	// Passa da camminata a mangiata del pesce
	private void Mangia(int numeroPesce, float pos){
		// A fish right of the food gets scale 1 and faces -X, towards the food.
		if(pesci[numeroPesce].transform.position.x >= pos){
			CambiaScala(numeroPesce, 1);
		} else {
			CambiaScala(numeroPesce,-1);
		}
		LeanTween.pause(pesci[numeroPesce]);
	}
}

using UnityEngine;
using System.Collections;
using UnityEngine.UI;

/// <summary>
/// The pump lever and the balloon shape are blend weights from 0 to 100. The balloon grows while
/// the lever is held, pops at 100, and each pop is counted.
/// </summary>
public class Balloons : MonoBehaviour {

	/* ----- Dichiarazione variabili ----- */

	public SkinnedMeshRenderer meshPompa;
	public SkinnedMeshRenderer meshPalloncino;
	public int numPalloncino;
	public ParticleSystem particelle;

	public Color[] colori;
	public AudioClip suonoPompa;
	public AudioClip suonoEsplosione;
	public TextMesh scrittaPunti;

	private int pallonciniScoppiati;

	// Il valore della pompa e del palloncino
	private float valorePompa;
	private float valorePalloncino;

	// E' true quando posso pompare
	private bool isPumping;

	// Flag che controlla se il pulsante è premuto o non premuto
	private bool pompaGiu;

	// Il timer del bottone premuto
	private float timerPompaGiu;

	private Color vecchioColore;
	private Color colore;

	[Header("Valori")]
	// Velocità di risalita della pompa
	public float velocitaSalitaPompa = 2;

	// Velocità di pressione della pompa
	public float velocitaPressionePompa = 10;

	// durata effettiva della pressione della pompa per far gonfiare il palloncino
	public float durataPompaggio = 0.5f;

	// velocità di sgonfio
	public float velocitaSgonfio = 2;

	// Velocità di gonfiatura del palloncino
	public float velocitaGonfio = 10;

	// Soglia di tempo affinchè la pompa inizi a pompare
	public float sogliaTempoPompa = 0.1f;

	/* ----- Funzioni Unity ----- */
	void Start () {
		Colora();
		// A random blend shape picks the balloon's shape, so the mesh needs at least one.
		numPalloncino = UnityEngine.Random.Range(0,meshPalloncino.sharedMesh.blendShapeCount);
	}

	void Update () {
		// Se ho premuto il bottone di pompa
		if(pompaGiu){
			// Conto il tempo che ho premuto il bottone
			timerPompaGiu += Time.deltaTime;
		} else {
			timerPompaGiu = 0;
		}

		// Il valore da dare al palloncino viene determinato dal valore della pompa
		meshPalloncino.SetBlendShapeWeight(numPalloncino,Mathf.Lerp(meshPalloncino.GetBlendShapeWeight(numPalloncino),valorePalloncino, Time.deltaTime * 10));

		// Se il bottone non è premuto rilascio la leva facendola andare su
		if(!pompaGiu)
			valorePompa -= Time.deltaTime * velocitaSalitaPompa;
		else // Altrimenti la spingo giù
			valorePompa += Time.deltaTime * velocitaPressionePompa;

		// Il valore non può mai andare oltre 100 o sotto 0
		valorePompa = Mathf.Clamp(valorePompa,0,100);

		// Se il bottone è premuto per più di N secondi posso pompare
		isPumping = timerPompaGiu > sogliaTempoPompa && pompaGiu && valorePompa != 100;

		// Se la pompa non pompa più il palloncino si sgonfia perdendo aria
		if(!isPumping)
			valorePalloncino -= Time.deltaTime * velocitaSgonfio;
		else // Altrimenti lo gonfio
			valorePalloncino += Time.deltaTime * velocitaGonfio * timerPompaGiu;

		valorePalloncino = Mathf.Clamp(valorePalloncino,0,100);
		if(valorePalloncino >= 100){
			StaccaPalloncino();
		}

		// Il valore sull'animazione della pompa si aggiorna
		meshPompa.SetBlendShapeWeight(0,valorePompa);
	}

	/* ----- Funzioni pubbliche ----- */

	// Pressione della pompa
	public void ToccaPompa(){
		// Sound and vibration happen only on the first press, not on repeated calls while the
		// lever is held.
		if(!pompaGiu){
			Pompa();
		}
		pompaGiu = true;
	}

	// Rilascio della pompa
	public void LasciaPompa(){
		pompaGiu = false;
	}

	// CallBack della pompa
	public void Pompa(){
		GestoreSuoni.Instance.Play(suonoPompa,1f,0.1f,1,(int)GestoreSuoni.Canale.SoundFx,false);
		Controller.Instance.Vibra(4);
	}

	/* ----- Funzioni Coroutine ----- */

	// Simula la pressione della pompa per dare il tempo di gonfiare il palloncino
	private IEnumerator PompaCoroutine(){
		isPumping = true;
		yield return new WaitForSeconds(durataPompaggio);
		isPumping = false;
	}

	// Gonfia il palloncino
	public void GonfiaPalloncino(){
		// Il gonfiamento del palloncino è direttamente col valore della forza di pressione
		float valoreGonfiatura = (100f - meshPompa.GetBlendShapeWeight(0)) * velocitaGonfio;
		if(valoreGonfiatura <= 0){
			valoreGonfiatura = 0;
		}
		Debug.Log(valoreGonfiatura);
		valorePalloncino += valoreGonfiatura;
		if(valorePalloncino >= 100){
			StaccaPalloncino();
			valorePalloncino = 100;
		}
	}

	// Funzione che stacca il palloncino con animazione
	public void StaccaPalloncino(){
		Debug.Log("Gonfiato!");
		GestoreSuoni.Instance.Play(suonoEsplosione,1f,0,1.0f,(int)GestoreSuoni.Canale.Evento,false);
		// Disabilito la blend shape
		meshPalloncino.SetBlendShapeWeight(numPalloncino,0);
		// Resetto il valore del palloncino
		valorePalloncino = 0f;
		// Faccio partire il sistema di particelle
		particelle.Play();
		// Vibro
		Controller.Instance.Vibra(15);

		// Scelgo un palloncino a mia caso per la prossima volta
		numPalloncino = UnityEngine.Random.Range(0,meshPalloncino.sharedMesh.blendShapeCount);
		// Cambio il colore
		Colora();
		pallonciniScoppiati ++;
		scrittaPunti.text = pallonciniScoppiati.ToString();
	}

	/* ----- Funzioni Private ----- */

	private void Colora(){
		colore = colori[UnityEngine.Random.Range(0,colori.Length)];
		// sharedMaterial changes the colour for every renderer that uses this material.
		meshPalloncino.sharedMaterial.color = colore;
		var main = particelle.main;
		// The particles get the previous colour, so the burst matches the balloon that just
		// popped. The new colour is kept for the next pop.
		main.startColor = vecchioColore;
		vecchioColore = colore;
	}
}

/*
 * Runs a jigsaw round that cycles through four sprite sets, each with its own grid and piece
 * rotation. Inizializza assigns sprites, RiordinaCoroutine snaps pieces into their slots, and
 * MescolaCoroutine tweens them to a random permutation of their first-run positions before
 * enabling input. OnDrag pulls the selected piece toward the touch and OnRelease snaps it home
 * when close enough. Once all pieces are placed, a flash plays and Ripeti starts the next set.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class Puzzle : MonoBehaviour
{
	public int numPuzzle;
	public int pezzoSelezionato;

	public float sogliaIncastro;
	public AnimationCurve curvaIncastro;

	[Header("References")]
	public Transform[] pezzi;
	public Transform[] incavi;
	public bool[] pezziMessi;
	public GameObject triggerOverlay;
	public Vector3[] posizioniCasuali;

	public AudioClip suonoPezzoMesso;
	public AudioClip suonoVittoria;
	public AudioClip suonoOtturatore;

	public Sprite[] spritePuzzle_1;
	public Sprite[] spritePuzzle_2;
	public Sprite[] spritePuzzle_3;
	public Sprite[] spritePuzzle_4;
	public Transform griglia;
	public SpriteRenderer flash;
	public Transform posizionePreso;
	public Transform posizioneAppoggiato;

	private bool isPezzoPreso;
	private MeshCollider[] pezziCollider;
	private int currentSortingOrder;
	public bool primaVolta = true;

	private void Start()
	{
		// The int overload excludes the upper bound, so this yields 0 to 3, matching the switch
		// cases.
		numPuzzle = Random.Range(0, 4);
		Inizializza();
	}

	private void Inizializza()
	{
		// Input stays blocked through the reorder and shuffle until MescolaCoroutine re-enables
		// it.
		SetInput(false);
		if (primaVolta) {
			// Arrays are built only on the first run; later rounds reuse them, and the start
			// positions cached below become the fixed shuffle targets for every round.
			pezziMessi = new bool[pezzi.Length];
			pezziCollider = new MeshCollider[pezzi.Length];
			posizioniCasuali = new Vector3[pezzi.Length];
		}

		Sprite[] spriteSet = new Sprite[pezzi.Length];
		switch (numPuzzle) {
			case 0:
				spriteSet = spritePuzzle_1;
				griglia.localEulerAngles = new Vector3(0, 0, 0);
				break;
			case 1:
				spriteSet = spritePuzzle_2;
				griglia.localEulerAngles = new Vector3(0, 0, 270);
				break;
			case 2:
				spriteSet = spritePuzzle_3;
				griglia.localEulerAngles = new Vector3(0, 0, 90);
				break;
			case 3:
				spriteSet = spritePuzzle_4;
				griglia.localEulerAngles = new Vector3(0, 0, 180);
				break;
		}

		for (int i = 0; i < pezziCollider.Length; i++) {
			if (primaVolta) {
				pezziCollider[i] = pezzi[i].gameObject.GetComponent<MeshCollider>();
				posizioniCasuali[i] = pezzi[i].position;
			}

			pezzi[i].gameObject.GetComponent<SpriteRenderer>().sprite = spriteSet[i];
			if (numPuzzle == 0) {
				pezzi[i].localEulerAngles = new Vector3(0, 0, 0);
			}
			if (numPuzzle == 1) {
				pezzi[i].localEulerAngles = new Vector3(0, 0, 270);
			}
			if (numPuzzle == 2) {
				pezzi[i].localEulerAngles = new Vector3(0, 0, 90);
			}
			if (numPuzzle == 3) {
				pezzi[i].localEulerAngles = new Vector3(0, 0, 180);
			}
		}

		primaVolta = false;
		StartCoroutine(RiordinaCoroutine());
	}

	private IEnumerator RiordinaCoroutine()
	{
		for (int i = 0; i < pezzi.Length; i++) {
			pezzi[i].position = incavi[i].position;
		}

		yield return new WaitForSeconds(1);
		StartCoroutine(MescolaCoroutine());
	}

	private IEnumerator MescolaCoroutine()
	{
		yield return new WaitForSeconds(1);

		// Rejection sampling: each piece redraws until it hits an unused spot, so the pieces end
		// on a permutation of posizioniCasuali.
		bool[] posizioniPrese = new bool[pezzi.Length];
		for (int i = 0; i < pezzi.Length; i++) {
			int indicePosizione = Random.Range(0, pezzi.Length);
			while (posizioniPrese[indicePosizione] == true) {
				indicePosizione = Random.Range(0, pezzi.Length);
			}

			LeanTween.move(pezzi[i].gameObject, posizioniCasuali[indicePosizione], 0.3f);
			posizioniPrese[indicePosizione] = true;
		}

		// Matches the 0.3 s move tween, so input opens once the pieces have arrived.
		yield return new WaitForSeconds(0.3f);
		SetInput(true);
		AttivaCollider();
	}

	public void PezzoSelezionato(int pezzo)
	{
		// Placed pieces cannot be picked again.
		if (pezziMessi[pezzo]) {
			return;
		}

		pezzoSelezionato = pezzo;

		Transform trans = pezzi[pezzoSelezionato];

		// Cancelling keeps an in-flight shuffle or snap tween from fighting the drag.
		if (LeanTween.isTweening(trans.gameObject)) {
			LeanTween.cancel(trans.gameObject);
		}

		// All colliders go off during a drag so no other piece can be selected; AttivaCollider
		// later restores only the unplaced ones.
		DisattivaCollider();

		isPezzoPreso = true;

		// Each grab raises the counter so the latest piece draws over the others; placed pieces
		// drop back to order 0.
		currentSortingOrder++;
		trans.GetComponent<SpriteRenderer>().sortingOrder = currentSortingOrder;

		LeanTween.scale(trans.gameObject, Vector3.one * 1.1f, 0.1f);
	}

	private void DisattivaCollider()
	{
		for (int i = 0; i < pezziCollider.Length; i++) {
			pezziCollider[i].enabled = false;
		}
	}

	private void AttivaCollider()
	{
		for (int i = 0; i < pezziCollider.Length; i++) {
			if (!pezziMessi[i]) {
				pezziCollider[i].enabled = true;
			}
		}
	}

	public void OnBeginDrag(Tocco tocco)
	{

	}

	public void OnDrag(Tocco tocco)
	{
		if (isPezzoPreso) {
			// Closes a deltaTime * 20 fraction of the gap each frame, about a third at 60 fps,
			// giving a trailing follow.
			pezzi[pezzoSelezionato].position = Vector3.Lerp(pezzi[pezzoSelezionato].position, GarvedexFramework.AzzeraAsse(tocco.posizioneWorld, Asse.z), Time.deltaTime * 20);
		}
	}

	public void OnRelease(Tocco tocco)
	{
		if (!isPezzoPreso) {
			return;
		}

		// Only a release within sogliaIncastro of the piece's own slot counts; otherwise the piece
		// stays where dropped.
		if (Vector3.Distance(GarvedexFramework.AzzeraAsse(pezzi[pezzoSelezionato].position, Asse.z), GarvedexFramework.AzzeraAsse(incavi[pezzoSelezionato].position, Asse.z)) < sogliaIncastro) {
			LeanTween.move(pezzi[pezzoSelezionato].gameObject, incavi[pezzoSelezionato].position, 0.1f).setEase(curvaIncastro);
			pezziMessi[pezzoSelezionato] = true;
			pezzi[pezzoSelezionato].gameObject.GetComponent<SpriteRenderer>().sortingOrder = 0;
			Singleton<GestoreSuoni>.Instance.Play(suonoPezzoMesso, 1, 0, 0.5f, (int)GestoreSuoni.Canale.SoundFx, false);
		}

		LeanTween.scale(pezzi[pezzoSelezionato].gameObject, Vector3.one, 0.1f);

		isPezzoPreso = false;
		AttivaCollider();

		CheckPezzi();
	}

	private void CheckPezzi()
	{
		int numPezziPostiOk = 0;
		for (int i = 0; i < pezziMessi.Length; i++) {
			if (pezziMessi[i]) {
				numPezziPostiOk++;
			}
		}

		// Completion needs every flag set; Flash clears them again for the next round.
		if (numPezziPostiOk == pezziMessi.Length) {
			PuzzleFinito();
		}
	}

	private void PuzzleFinito()
	{
		StartCoroutine(PuzzleFinitoCoroutine());
	}

	private IEnumerator PuzzleFinitoCoroutine()
	{
		yield return new WaitForSeconds(0.6f);
		Debug.Log("Bravo!");
		Singleton<GestoreSuoni>.Instance.Play(suonoVittoria, 1, 0, 1, (int)GestoreSuoni.Canale.SoundFx, false);
		yield return new WaitForSeconds(1);
		currentSortingOrder = 0;
		Flash();
		Ripeti();
	}

	[ContextMenu("Ripeti")]
	public void Flash()
	{
		for (int i = 0; i < pezziMessi.Length; i++) {
			pezziMessi[i] = false;
		}

		// The counter was just reset to 0, so the flash sits at order 1, above placed pieces at 0.
		flash.sortingOrder = currentSortingOrder + 1;
		Singleton<GestoreSuoni>.Instance.Play(suonoOtturatore, 1, 0, 0.4f, (int)GestoreSuoni.Canale.SoundFx, false);
		flash.color = Color.white;
		LeanTween.alpha(flash.gameObject, 0, 1);
	}

	private void SetInput(bool val)
	{
		triggerOverlay.SetActive(!val);
	}

	public void Ripeti()
	{
		numPuzzle++;
		if (numPuzzle > 3) {
			numPuzzle = 0;
		}
		Inizializza();
	}
}

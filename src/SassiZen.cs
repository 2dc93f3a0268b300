/*
 * Runs a stone-stacking scene: Start spawns numeroSassi stones one per frame under containerSassi,
 * fades the tutorial and drops the first stone. Update drops the next one once the newest has
 * fallen more than a unit below the spawn point. A held stone loses gravity and is steered by
 * setting its velocity toward the touch, and LasciaPietra gives gravity back.
 */
using System.Collections;
using UnityEngine;


public class SassiZen : MonoBehaviour
{
	[Header("References")]
	public GameObject scrittaTutorial;
	public Mesh[] meshSassi;
	public Mesh[] colliderSassi;
	public GameObject sassoPrefab;

	private Vector3 offsetTocco;
	private Pietra pietraPresa;
	private bool dragIniziato;
	public float potenzaDrag = 2;
	public float velocitaRotazione = 1;
	public int numeroSassi = 10;
	public float potenzaShake = 2;
	public int pietreMesse;
	private int oldRandomPietra = -1;
	public GameObject[] sassi;
	public Transform posizionePietraCielo;
	public SpriteRenderer sassiZenTutorial;
	public Transform containerSassi;

	private IEnumerator Start()
	{
		sassi = new GameObject[numeroSassi];
		for (int i = 0; i < numeroSassi; i++) {
			sassi[i] = Instantiate(sassoPrefab, Vector3.zero, Quaternion.identity);
			sassi[i].transform.SetParent(containerSassi);
			yield return null;
		}

		LeanTween.alpha(sassiZenTutorial.gameObject, 0, 1.5f);
		yield return new WaitForSeconds(0.9f);
		LeanTween.scale(scrittaTutorial, Vector3.one, 0.5f);

		yield return new WaitForSeconds(0.3f);
		EntraPietra();
	}

	private void Update()
	{
		// Guards the pietreMesse - 1 index before any stone has entered.
		if (pietreMesse == 0) {
			return;
		}
		if (sassi[pietreMesse - 1].transform.position.y < posizionePietraCielo.position.y - 1) {
			EntraPietra();
		}
	}

	public void Shake()
	{ 
		for (int i = 0; i < sassi.Length; i++) {
			if (sassi[i].activeSelf && sassi[i].GetComponent<Pietra>() != pietraPresa) {
				sassi[i].GetComponent<Rigidbody>().velocity = new Vector3(Random.Range(-potenzaShake, potenzaShake), Random.Range(-potenzaShake, potenzaShake), 0);
			}
		}
	}

	public void EntraPietra()
	{
		// After the last stone, Update keeps calling in here and it returns.
		if (pietreMesse >= numeroSassi) {
			return;
		}

		sassi[pietreMesse].transform.position = posizionePietraCielo.position;
		sassi[pietreMesse].transform.localScale = Vector3.zero;
		sassi[pietreMesse].SetActive(true);

		// Picks shape 0 to 3 and redraws until it differs from the previous one; the initial -1
		// accepts any first draw.
		int rand = Random.Range(0, 4);
		while (rand == oldRandomPietra) {
			rand = Random.Range(0, 4);
		}

		oldRandomPietra = rand;
		sassi[pietreMesse].GetComponent<Pietra>().CreaSasso(rand, this);

		LeanTween.scale(sassi[pietreMesse], Vector3.one, 0.25f);
		pietreMesse++;
	}

	public void PrendiPietra(Pietra pietra)
	{
		// The tutorial text hides on the first grab, while only one stone has entered.
		if (pietreMesse == 1) {
			LeanTween.scale(scrittaTutorial, Vector3.zero, 0.2f);
		}

		pietra.myRigid.isKinematic = false;
		pietraPresa = pietra;
		pietraPresa.myRigid.useGravity = false;
		pietraPresa.myRigid.angularVelocity = Vector3.zero;
		Debug.Log("Presa");
	}

	public void LasciaPietra()
	{
		if (pietraPresa) {
			pietraPresa.myRigid.useGravity = true;
			pietraPresa = null;
			dragIniziato = false;
		}
	}

	public void OnBeginDrag(Tocco tocco)
	{
		if (pietraPresa) {
			offsetTocco = GarvedexFramework.AzzeraAsse(tocco.posizioneWorld - pietraPresa.myRigid.position, Asse.z);
			dragIniziato = true;
		}
	}

	public void OnKeep(Tocco tocco)
	{
		if (pietraPresa && dragIniziato) {
			// Beyond 0.1 units the velocity is the offset-corrected gap times potenzaDrag, e.g. a
			// 2-unit gap with potenzaDrag 2 gives 4; closer in, it decays by 5% per call.
			if (GarvedexFramework.AzzeraAsse(tocco.posizioneWorld - pietraPresa.myRigid.position, Asse.z).magnitude > 0.1) {
				pietraPresa.myRigid.velocity = GarvedexFramework.AzzeraAsse(tocco.posizioneWorld - offsetTocco - pietraPresa.myRigid.position, Asse.z) * potenzaDrag;
			}
			else {
				pietraPresa.myRigid.velocity *= 0.95f;
			}
		}
	}
}

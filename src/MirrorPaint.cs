using UnityEngine;

/// <summary>
/// Each drag that starts on the layerMask surface spawns a trail plus a copy mirrored across x = 0.
/// Only the latest pair is kept in sciaAttuale and sciaAttualeMirror.
/// </summary>
public class MirrorPaint : MonoBehaviour
{
	//PETIZIONI E CONTATTI
	public LayerMask layerMask;
	public int tocchiMassimi; //Massimi tocchi contemporanei consentiti 
	public GameObject prefabTocco; //RIferimento al prefab sa utilizzare in input
	public GameObject prefabToccoMirror; //RIferimento al prefab sa utilizzare in input
	public GameObject sciaAttuale; //Variabile a supporto per far perndere la posizione come parent
	public GameObject sciaAttualeMirror; //Variabile a supporto per far perndere la posizione come parent
	public Transform containerScie;

	public GameObject pulsanteUndo;
	public GameObject pulsanteCancella;

	private Camera teleCamera; //Camera che effettua il raycasting
	private bool toccato;
	private bool inizioFuori; //Il tocco attuale è iniziato fuori dalla superficie

	void Start()
	{
		teleCamera = Camera.main;
	}

	void Update()
	{

		int numeroTocchi = Input.touchCount; //Numero di tocchi contemporanei in atto

		if (numeroTocchi > tocchiMassimi)
		{
			numeroTocchi = tocchiMassimi; //Evitiamo tocchi multipli maggiori del necessario
		}

		for (int i = 0; i < numeroTocchi; i++)
		{
			Touch tocco = Input.GetTouch(i); //Ciclo per la gestione dei singoli crtl
			Ray ray = teleCamera.ScreenPointToRay(tocco.position);

			// Touches that miss the surface within 20 units are ignored in every phase; a Began
			// that misses only marks the touch, so it does not drag the previous trail.
			if (Physics.Raycast(ray, out RaycastHit hit, 20, layerMask)) //Se colliso
			{
				if (tocco.phase == TouchPhase.Began)
				{
					toccato = true;
					inizioFuori = false;
				}

				// A new pair is created only on the first Moved after a Began that hit. toccato is
				// then cleared, so later moves just drag this trail.
				if (tocco.phase == TouchPhase.Moved && toccato)
				{
					pulsanteCancella.SetActive(true);
					pulsanteUndo.SetActive(true);
					sciaAttuale = Instantiate(prefabTocco, hit.point, Quaternion.identity); //Aggiorno il TargetMovimento
					sciaAttuale.transform.SetParent(containerScie, true);
					sciaAttuale.SetActive(true);

					// Negating x mirrors across the world plane x = 0. MirrorScia then keeps
					// following sciaAttuale every frame.
					sciaAttualeMirror = Instantiate(prefabToccoMirror, new Vector3(-hit.point.x, hit.point.y, hit.point.z), Quaternion.identity); //Aggiorno il TargetMovimento
					sciaAttualeMirror.transform.SetParent(containerScie, true);
					sciaAttualeMirror.GetComponent<MirrorScia>().target = sciaAttuale.transform;
					sciaAttualeMirror.SetActive(true);

					toccato = false;
				}

				if (!toccato && sciaAttuale && !inizioFuori) //Mentre tengo premuto e muovo il dito aggiorno la posizione del marker
									   //trascinando anche la scia
				{
					sciaAttuale.transform.position = hit.point;
				}
			}
			else if (tocco.phase == TouchPhase.Began)
			{
				inizioFuori = true;
			}
		}
	}

	/// <summary>
	/// Destroy is deferred to the end of the frame, so children can be destroyed while iterating
	/// the container.
	/// </summary>
	public void Cancella() //Elimina tutte le scie
	{
		foreach (Transform child in containerScie)
		{
			Destroy(child.gameObject);
		}

		pulsanteUndo.SetActive(false);
	}

	public void Undo()
	{
		// Removes only the most recent pair. Earlier trails stay until Cancella.
		Destroy(sciaAttuale);
		Destroy(sciaAttualeMirror);
		pulsanteUndo.SetActive(false);
	}
}

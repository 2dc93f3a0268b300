using UnityEngine;
using System.Collections;

/// <summary>
/// Cross-fades two SpriteRenderers through listaSprite. indiceSpriteSuccessivo starts at 1, so the
/// list needs at least two sprites.
/// </summary>
public class AccelerometroValore : MonoBehaviour {
	/* Questo script cambia due immagini attaccate al renderer per creare un effetto flipbook */

	// Riferimento allo script per ruotare le immagini
	public Rotazione rotazioneScript;

	[Tooltip("Velocità di rotazione con il LERP")]
	public float velocitaLerp;

	[Tooltip("Velocità di rotazione senza accelerometro")]
	public float startVelocity;

	[Tooltip("Velocità della transizione fra le immagini")]
	public float velocitaTransizione;

	// Immagini da visualizzare
	public Sprite[] listaSprite;
	// Renderer delle 2 immagini necessarie all'effetto
	public SpriteRenderer forward;
	public SpriteRenderer backward;

	// Indice dell'immagine attuale
	public int indiceSprite;
	// Indice dell'immagine successiva
	public int indiceSpriteSuccessivo = 1;

	// Serve da flag per controllare quale dei 2 SpriteRenderer è quello visibile ora
	private bool forwardAttivo = true;

	private bool isFading;

	/* ----- Funzioni Unity ----- */

	void Start () {
	
	}

	void Update () {
		// In base all'accelerometro ottengo il valore di LERP da usare per calcolare la velocità di rotazione
		rotazioneScript.velocita = Input.acceleration.x * velocitaLerp + startVelocity;

		if(Input.touchCount > 0)
			if(Input.GetTouch(0).phase == TouchPhase.Began)
				CambiaSprite();
	}

	/* ----- Funzioni pubbliche ----- */
	// Chiama la Coroutine per cambiare sprite
	public void CambiaSprite(){
		// Taps are ignored while a fade runs and during the one-second pause after it.
		if(!isFading)
			StartCoroutine(CoroutineCambiaSprite());
	}

	/* ----- Funzioni Coroutine ----- */
	// Fa uno swap di due sprite via fading. Usa Lerp per la transizione.
	private IEnumerator CoroutineCambiaSprite(){
		isFading = true;

		if(forwardAttivo){
			forward.color = new Color(1,1,1,1);
			backward.color = new Color(1,1,1,0);
			forward.gameObject.SetActive(true);
			backward.gameObject.SetActive(true);

			forward.sprite = listaSprite[indiceSprite];
			backward.sprite = listaSprite[indiceSpriteSuccessivo];

			// The loop stops below 0.05 alpha and then hides the renderer, so the fade never has
			// to reach exactly 0.
			while(forward.color.a >= 0.05f){
				// The (1.1 - alpha) and (0.1 + alpha) factors make both fades start slowly and
				// speed up as they go.
				forward.color = new Color(1,1,1,Mathf.Lerp(forward.color.a,0,Time.deltaTime * velocitaTransizione *(1.1f-forward.color.a)));
				backward.color = new Color(1,1,1,Mathf.Lerp(backward.color.a,1,Time.deltaTime * velocitaTransizione *(0.1f + backward.color.a)));
				yield return null;
			}
			forward.gameObject.SetActive(false);

		} else {
			forward.color = new Color(1,1,1,0);
			backward.color = new Color(1,1,1,1);
			forward.gameObject.SetActive(true);
			backward.gameObject.SetActive(true);

			backward.sprite = listaSprite[indiceSprite];
			forward.sprite = listaSprite[indiceSpriteSuccessivo];

			while(backward.color.a >= 0.05f){
				backward.color = new Color(1,1,1,Mathf.Lerp(backward.color.a,0,Time.deltaTime * velocitaTransizione * (1.1f - backward.color.a)));
				forward.color = new Color(1,1,1,Mathf.Lerp(forward.color.a,1,Time.deltaTime * velocitaTransizione * (0.1f + forward.color.a)));
				yield return null;
			}
			backward.gameObject.SetActive(false);
		}
		// The roles are swapped so the next tap fades the other way.
		forwardAttivo = !forwardAttivo;

		// Both indices wrap around. With 3 sprites, index 2 becomes 0 and the next one becomes 1.
		indiceSprite++;
		if(indiceSprite >= listaSprite.Length)
			indiceSprite = 0;

		indiceSpriteSuccessivo = indiceSprite + 1;
		if(indiceSpriteSuccessivo >= listaSprite.Length)
				indiceSpriteSuccessivo = 0;

		yield return new WaitForSeconds(1);
		isFading = false;
	}
}

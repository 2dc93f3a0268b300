using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Moves between a start and an end position following curva. Time is absolute, so all instances
/// with equal settings move in step.
/// </summary>
public class MuoviNuovo : MonoBehaviour
{
	//PETIZIONI
	public Vector3 vettoreMovimento; //Movimento che verrà effettuato tra posIniziale e posFinale
	public float velocita; //Velocità di movimento
	public AnimationCurve curva = new AnimationCurve(new Keyframe[] { new Keyframe(0, 0), new Keyframe(1, 1) }); 
	//Curva di movimento per animazioni differenti

	[Header("Opzionale")]
	[Tooltip("Quando muovi le posizioni devono essere aggiornate o restano dove le hai inizializzate?")]
	public bool aggiornaPosizioni; //Dice se bisogna aggiornare costantemente gli attributi posIniziale al posFinale
	public bool timeIndipendent = true; //Se questa variabile è su 'true' il movimento dell'elemento sarà indipendente dal rallentamento del tempo in unity (slowMotions)
	public Transform posizioneFinale; //Se c'è un transform che punta ad una posizione il vettoreMovimento diventerà posizione aggiornata a questa
	public Transform posizioneInizialeTrans; //Se c'è un transform che punta ad una posizione il la posizione iniziale verrà impostata alla posizione del gm
	public UnityEvent callbackAnimazione; //Callback chiamato ogniqualvolta l'animazione finisce (utile per far rimbalzare un oggetto)

	//Per il funzionamento - NON TOCCARE
	private float tempo;
	private Transform trans; //Transform elemento
	private Vector3 posizioneIniziale; //vettore posizioneIniziale
	private Vector3 posizioneFinaleVettore; //vettore posizioneFinale
	private float t; //valore lerp
	private float tempoPausa; //tempoPausa
	private float currentKeyframe; //Da 0 a 1 identifica a che punto è l'animazione della curva
	private float oldKeyframe; //currentKeyframe dal frame passato

	//Start
	void Start()
	{
		trans = GetComponent<Transform>();
		// The start position is fixed here unless aggiornaPosizioni re-reads the transforms each
		// frame.
		if (!posizioneInizialeTrans)
			posizioneIniziale = trans.position;
		else
			posizioneIniziale = posizioneInizialeTrans.position;
		if (posizioneFinale)
			posizioneFinaleVettore = posizioneFinale.position;
		else
			posizioneFinaleVettore = posizioneIniziale + vettoreMovimento;
	}

	//Update
	void Update()
	{
		if (timeIndipendent) //Gestisce la time independency dell'oggetto
			tempo = Time.unscaledTime;
		else
			tempo = Time.time;

		// Past its last key the curve follows its wrap mode. Reset sets PingPong so the default
		// 0→1 curve goes back and forth.
		t = curva.Evaluate(tempo * velocita); //evaluate the float value based on the animation curve

		// Only listeners assigned in the inspector enable the cycle check. Listeners added only at
		// runtime are never invoked.
		if (callbackAnimazione.GetPersistentEventCount() > 0)
		{
			// Fraction of the current cycle, e.g. velocita 0.5 at time 3.2 gives 0.6. With
			// negative velocita, C# % keeps the sign, so values lie in (-1, 0].
			currentKeyframe = tempo * velocita % 1;
			// A wrap shows as a drop when velocita > 0 and a rise when velocita < 0. && binds
			// tighter than ||.
			if (currentKeyframe < oldKeyframe && velocita > 0 || currentKeyframe > oldKeyframe && velocita < 0)
				callbackAnimazione.Invoke();

			oldKeyframe = currentKeyframe;
		}

		if (aggiornaPosizioni)
			AggiornaPosizioni();

		// Unclamped, so curve values outside 0..1 overshoot the endpoints.
		trans.position = Vector3.LerpUnclamped(posizioneIniziale, posizioneFinaleVettore, t); //Lerp principale che si nutre del vettore moviemento
	}

	void AggiornaPosizioni()
	{
		if (posizioneInizialeTrans)
			posizioneIniziale = posizioneInizialeTrans.position;

		if (posizioneFinale)
			posizioneFinaleVettore = posizioneFinale.position;
	}

	/// <summary>
	/// Runs when the component is added or reset in the editor.
	/// </summary>
	void Reset()
	{
		curva.postWrapMode = WrapMode.PingPong;
		curva.preWrapMode = WrapMode.PingPong;
	}
}

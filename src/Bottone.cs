/*
 * A pressable UI button driven by EventSystem pointer events. Pointer down calls Premuto, which
 * plays the spritePremuto frames on sfondo, shrinks icona to 0.9, plays suonoPremuto and vibrates.
 * Pointer up calls Lasciato, which restores the icon, plays the release frames and sound, and
 * invokes evento. Leaving the button while held calls Cancellato, which plays the cancel frames
 * without invoking evento. premuto is the shared gate: up and exit act only after a press, and
 * each of them clears it, so an exit after a release does nothing.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

public class Bottone : MonoBehaviour,  IPointerDownHandler, IPointerUpHandler, IPointerExitHandler, IDragHandler {
	public float randomPitchPremuto;
	public float randomPitchLasciato;
	/// <summary>
	/// Seconds of real time each sprite frame stays up; with 4 frames and 0.05 a sequence lasts 0.2
	/// s, and it keeps running while Time.timeScale is 0.
	/// </summary>
	public float velocitaAnimazione;
	public float intervalloClick;
	public float sogliaQueue;
	public GameObject icona;
    public Image iconaEsplosione;
    public Image sfondo;
	public Transform pulsante;
	public AnimationCurve curvaIcona;
	public Sprite[] spritePremuto;
	public Sprite[] spriteRelease;
	public Sprite[] spriteCancel;
	public bool isPressing;
	public bool isReleasing;
	public bool isCancelling;
	bool pressQueue;
	float queueTime;
	public AudioClip suonoPremuto;
	public AudioClip suonoLasciato;
	public bool bottoneMenu;
    public bool premuto = false;
	bool canPress = true;

	public UnityEvent evento;



	IEnumerator AnimazionePremuto()
	{

		isPressing = true;
		for (int i=0;i<spritePremuto.Length;i++) {
			sfondo.sprite = spritePremuto [i];
			yield return new WaitForSecondsRealtime (velocitaAnimazione);
		}
		isPressing = false;
		canPress = true;
	}
	IEnumerator AnimazioneRelease()
	{
		isReleasing = true;
		for (int i=0;i<spriteRelease.Length;i++) {
			sfondo.sprite = spriteRelease [i];
			yield return new WaitForSecondsRealtime (velocitaAnimazione);
		}
		isReleasing = false;
	}
	IEnumerator AnimazioneCancel()
	{
		isCancelling = true;
		for (int i=0;i<spriteCancel.Length;i++) {
			sfondo.sprite = spriteCancel [i];
			yield return new WaitForSecondsRealtime (velocitaAnimazione);
		}
		isCancelling = false;
	}

	public void OnDrag(PointerEventData data)
	{
		
	}
	public void OnPointerDown(PointerEventData data)
	{
		Premuto ();
	}
	void CancellaAnimazioni()
	{
		// StopAllCoroutines halts every coroutine on this component, so at most one sprite
		// sequence runs. A sequence cut short never resets its own flag, so the checks below clear
		// those flags.
		StopAllCoroutines ();
		if (isReleasing) {
			StopCoroutine (AnimazioneRelease());
			isReleasing = false;
		}
		if (isPressing) {
			StopCoroutine (AnimazionePremuto ());
			isPressing = false;
		}
		if(isCancelling){
			StopCoroutine(AnimazioneCancel());
			isCancelling=false;
				}

	}
	public void Premuto()
	{ 
        canPress = false;
        premuto = true;

        CancellaAnimazioni ();
		StartCoroutine (AnimazionePremuto ());
		if (icona) {
			LeanTween.scale(icona.gameObject, new Vector3(0.9f,0.9f,0.9f), 0.07f);
		}

				if(suonoPremuto)
				{
			Singleton<GestoreSuoni>.Instance.Play (suonoPremuto,1f, randomPitchPremuto);
		}
		Singleton<Controller>.Instance.Vibra (20);
	}
	public void Lasciato()
	{
		CancellaAnimazioni ();
		canPress = true;
        premuto=false;
        StartCoroutine (AnimazioneRelease ());
		if (icona) {
			LeanTween.scale (icona.gameObject, Vector3.one, 0.07f).setEase (curvaIcona);
		}
		if (suonoLasciato) {
			Singleton<GestoreSuoni>.Instance.Play (suonoLasciato,1f, randomPitchLasciato);
		}
		// evento fires only on a release that follows a press on this button, never on exit.
		evento.Invoke ();
	}
	public void Cancellato()
	{
		CancellaAnimazioni ();
		canPress = true;
		StartCoroutine (AnimazioneCancel ());
		if (icona) {
			LeanTween.scale (icona.gameObject, Vector3.one, 0.07f).setEase (curvaIcona);
		}
        premuto = false;
    }
	public void OnPointerUp(PointerEventData data)
	{
		if (premuto) {
			Lasciato ();
		}
	}
	public void OnPointerExit(PointerEventData data)
	{
		if (premuto) {
			Cancellato ();
		}
	}

	public void PrintaStatus()
	{
		print ("canPress="+canPress+"   premuto="+premuto+"isReleasing"+isReleasing);
	}

}

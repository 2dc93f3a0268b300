/*
 * Keeps a splash overlay alive across scene loads, scales it in, starts loading the "Main" scene
 * in the background, then fades the overlay's alpha to zero and deactivates it. Start sets the
 * order: a short wait, the scale tween, the load, a fixed 0.4 s wait, then the fade, so the fade
 * runs on a timer rather than waiting for the load to finish.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Fader : MonoBehaviour
{
    public RectTransform fader;
    public CanvasGroup faderGroup;
    public float velocita = 1.0f;

    private IEnumerator Start()
    {
        // Without this the overlay would be destroyed when Main replaces the current scene,
        // cutting the fade short.
        DontDestroyOnLoad(gameObject);
        yield return new WaitForSeconds(.1f);
        LeanTween.scale(fader, Vector3.one, .1f);
        
        StartCoroutine(LoadScene());
        
        yield return new WaitForSeconds(.4f);
        
        StartCoroutine(FadeOut());
    }
    
    
    private IEnumerator FadeOut()
    {
        float inizio = Time.time;
        while (faderGroup.alpha != 0)
        {
            // Lerp clamps its t, so alpha lands exactly on 0 and the loop ends: with velocita 1
            // that takes 1 s, with velocita 2 it takes 0.5 s.
            faderGroup.alpha = Mathf.Lerp(1f, 0f, (Time.time - inizio) * velocita);
            yield return new WaitForSeconds(.016f);
        }
        
        gameObject.SetActive(false);
    }

    private IEnumerator LoadScene()
    {
        AsyncOperation async = SceneManager.LoadSceneAsync("Main");
        async.allowSceneActivation = false;

        // Unity holds progress at 0.9 while activation is disallowed, so passing 0.89 means
        // loading is done.
        while (async.progress <= 0.89f)
        {
            yield return null;
        }

        async.allowSceneActivation = true;   
    }

}

/*
 * Sends a user suggestion to a web endpoint as a form post. It then thanks the user and hides the
 * panel. OnEnable clears the field and restores the button each time the panel is shown.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Suggestion : MonoBehaviour
{
    public InputField textField;
    public GameObject pulsanteInvia;
    public GameObject container;

    public void SendCoroutine()
    {        
        // Text shorter than 2 characters is ignored, and no request is started.
        if (!string.IsNullOrEmpty(textField.text) && textField.text.Length >= 2)
        {
            StartCoroutine(Send());
        }
        
    }

    public IEnumerator Send()
    {
        // The send button shrinks to zero scale while the request is pending. OnEnable restores
        // its scale.
        LeanTween.scale(pulsanteInvia, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeInSine);

        WWWForm form = new WWWForm();
        form.AddField("Suggestion", textField.text);
        WWW w = new WWW("https://www.suggestions.example/Antistress/SuggerimentiAntistress.php", form);
        // The thank-you text is shown once the request finishes, whether or not it succeeded.
        yield return w;
        textField.text = "THANK YOU!";

        yield return new WaitForSeconds(1f);
        container.SetActive(false);
    }
    private void OnEnable()
    {
        textField.text = string.Empty;
        pulsanteInvia.transform.localScale = Vector3.one;
    }
}

using UnityEngine;

/// <summary>
/// Fires the callback on the frame the key goes down, not while it is held.
/// </summary>
public class InputFromKeyboard : MonoBehaviour
{

    public KeyCode tasto;
    public UnityEngine.Events.UnityEvent callback;

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(tasto))
        {
            callback.Invoke();
        }
    }
}

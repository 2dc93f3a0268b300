/*
 * Forwards this object's 3D trigger enter, stay and exit events to string UnityEvents that carry
 * the other collider's tag.
 */
using UnityEngine;
using UnityEngine.Events;

public class TriggerCallback : MonoBehaviour {

	/// <summary>
	/// A non-generic subclass lets Unity serialize the event in the inspector.
	/// </summary>
	[System.Serializable]
	public class EventoStringa:UnityEvent<string>{}


    public EventoStringa callbackEnter;
    public EventoStringa callbackStay;
    public EventoStringa callbackExit;


	public void OnTriggerEnter (Collider other)
	{
		if (callbackEnter != null) {
			callbackEnter.Invoke(other.tag);
		}
	}

    public void OnTriggerStay(Collider other)
    {
        if (callbackStay != null)
        {
            callbackStay.Invoke(other.tag);
        }
    }

    public void OnTriggerExit (Collider other)
	{
			if (callbackExit != null) {
			callbackExit.Invoke(other.tag);
		}
	}
}

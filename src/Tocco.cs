/*
 * Holds the state of one touch in both screen space and world space, plus its index and target
 * object. EventoTocco and EventoSwipe are serializable UnityEvents, so handlers such as Deforma or
 * Muovi can be wired in the Inspector.
 */
using UnityEngine;
using UnityEngine.Events;

[System.Serializable]
public class Tocco 
{
    public Vector3 posizione, delta, oldPosizione, posizioneIniziale, posizioneFinale;
    public bool isOnGameObject;
    public Vector3 posizioneWorld, deltaWorld, oldPosizioneWorld, posizioneInizialeWorld, posizioneFinaleWorld;
    public float tempoTocco;
    public float tempoInizioTocco, tempoFineTocco;
    public float distanzaPercorsa, distanzaPercorsaWorld;
    public Vector3 posizioneFinalePreviousTocco;
    public int indiceTocco;
    public GameObject gameObjectTocco;
    public Tocco(int id, GameObject go)
    {
        indiceTocco = id;
        gameObjectTocco = go;
    }
    /// <summary>
    /// The average speed is the distance travelled divided by the touch duration. If tempoTocco is
    /// 0, the float division gives infinity, or NaN when the distance is also 0.
    /// </summary>
    public float VelocitaMedia()
    {
        return distanzaPercorsa / tempoTocco;
    }
    public float VelocitaMediaWorld()
    {
        return distanzaPercorsaWorld / tempoTocco;
    }
}
[System.Serializable]
public class EventoTocco : UnityEvent<Tocco>
{
}

[System.Serializable]
public class EventoSwipe : UnityEvent<Vector3>
{
}

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Calls a method once after a delay in real (unscaled) time, even when the caller's object has been
/// deactivated meanwhile.
/// </summary>
public class Invoker : Singleton<Invoker>
{
    class Chiamata
    {
        public Invokable metodo;
        public float tempo;
    }

    List<Chiamata> chiamate = new List<Chiamata>();

    public static void InvokeDelayed(Invokable metodo, float ritardo)
    {
        Instance.chiamate.Add(new Chiamata { metodo = metodo, tempo = Time.unscaledTime + ritardo });
    }

    void Update()
    {
        foreach (Chiamata chiamata in chiamate.ToArray())
        {
            if (Time.unscaledTime >= chiamata.tempo)
            {
                chiamate.Remove(chiamata);
                chiamata.metodo();
            }
        }
    }
}

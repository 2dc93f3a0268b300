using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts on a fresh engine with the main scene registered; it ends with no exception logged.
/// </summary>
public abstract class Scena : IDisposable
{
    protected Scena()
    {
        Host.Reset();
        Host.Scene("Main", MainScene.Build);
    }

    /// <summary>Loads the main scene (anew, keeping PlayerPrefs) and runs its first frame: one launch of the app.</summary>
    protected static Controller Avvia()
    {
        SceneManager.LoadScene("Main");
        Host.Frames(1);
        return Singleton<Controller>.Instance;
    }

    protected static Vector3 V(float x, float y, float z = 0) => new Vector3(x, y, z);

    /// <summary>A new object with the given components under <paramref name="padre"/>, then put at a world position.</summary>
    protected static GameObject Crea(string nome, Vector3 posizione = default, Transform padre = null, params Type[] tipi)
    {
        GameObject go = Host.Create(nome, padre, tipi);
        go.transform.position = posizione;
        return go;
    }

    /// <summary>As <see cref="Crea(string, Vector3, Transform, Type[])"/>, with a <typeparamref name="T"/> added after the others; returns it.</summary>
    protected static T Crea<T>(string nome, Vector3 posizione = default, Transform padre = null, params Type[] altri) where T : Component =>
        Crea(nome, posizione, padre, typeof(T) == typeof(Transform) ? altri : altri.Append(typeof(T)).ToArray()).GetComponent<T>();

    /// <summary>The sound manager's channel <paramref name="i"/>.</summary>
    protected static AudioSource Canale(int i = 0) => Singleton<GestoreSuoni>.Instance.canali[i];

    protected static void Vicino(Vector3 atteso, Vector3 reale, float tolleranza = 1e-3f) =>
        Assert.True(Vector3.Distance(atteso, reale) < tolleranza, $"expected {atteso}, got {reale}");

    /// <summary>A touch of finger <paramref name="dito"/> at a world point, to pass to Host.Touches.</summary>
    protected static Touch Dito(Vector3 mondo, TouchPhase fase, int dito = 0) => Host.Touch(Schermo(mondo), fase, dito);

    /// <summary>The screen point of a world point, through the main camera.</summary>
    protected static Vector2 Schermo(Vector3 mondo) => Camera.main.WorldToScreenPoint(mondo);

    /// <summary>One finger at a world point for one frame.</summary>
    protected static void Tocca(Vector3 mondo, TouchPhase fase, int dito = 0, Vector2 delta = default)
    {
        Host.Touches(Host.Touch(Schermo(mondo), fase, dito, delta));
        Host.Frames(1);
    }

    /// <summary>A tap: down for a frame, up for a frame, then no touch.</summary>
    protected static void Tap(Vector3 mondo)
    {
        Tocca(mondo, TouchPhase.Began);
        Tocca(mondo, TouchPhase.Ended);
        Host.Touches();
    }

    /// <summary>A finger put down at one world point, moved to another over some frames, and lifted.</summary>
    protected static void Trascina(Vector3 da, Vector3 a, int passi = 10)
    {
        Tocca(da, TouchPhase.Began);
        for (int i = 1; i <= passi; i++)
        {
            Vector3 punto = Vector3.Lerp(da, a, (float)i / passi);
            Tocca(punto, TouchPhase.Moved, 0, Schermo(punto) - Schermo(Vector3.Lerp(da, a, (float)(i - 1) / passi)));
        }
        Tocca(a, TouchPhase.Ended);
        Host.Touches();
    }

    public void Dispose() => Assert.Empty(Host.Exceptions);
}

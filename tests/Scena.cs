using System;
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

    public void Dispose() => Assert.Empty(Host.Exceptions);
}

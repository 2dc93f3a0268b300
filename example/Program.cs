using System;
using UnityEngine;

/// <summary>
/// The start: does the engine's part. It loads the main scene, launches the app, opens BUBBLEWRAP as the
/// menu does, pops bubbles by touch as a user would, goes back with Escape, and prints what happened.
/// </summary>
public static class Program
{
    public static int Main()
    {
        MainScene.Build();
        MainScene.BubbleWrap();
        Host.Seconds(1);
        Controller controller = Singleton<Controller>.Instance;
        Console.WriteLine("Launch " + PlayerPrefs.GetInt("accensioni") + ": volume " + (controller.volume ? "on" : "off") +
            ", vibration " + (controller.vibrazione ? "on" : "off") + ", listener volume " + AudioListener.volume);

        controller.CreaScena("BUBBLEWRAP");
        Host.Frames(2);
        GestoreBubbleWrap gestore = UnityEngine.Object.FindObjectOfType<GestoreBubbleWrap>();
        Camera camera = gestore.bolleImballaggio[0].teleCamera;
        Console.WriteLine("Opened BUBBLEWRAP: " + gestore.bolleDaGenerare + " bubbles, menu shown " + controller.menu.activeSelf);
        for (int i = 0; i < 3; i++)
        {
            Vector2 punto = camera.WorldToScreenPoint(gestore.bolle[i].transform.position);
            Host.Touches(Host.Touch(punto, TouchPhase.Began));
            Host.Frames(1);
            Host.Touches(Host.Touch(punto, TouchPhase.Ended));
            Host.Frames(1);
            Host.Touches();
        }
        Console.WriteLine("Popped " + gestore.scoppiate + " bubbles, counter reads " + gestore.scrittaBolle.text +
            ", sound playing " + Singleton<GestoreSuoni>.Instance.canali[0].isPlaying + ", vibrations " + Vibration.requests.Count);

        Host.Key(KeyCode.Escape);
        Host.Frames(2);
        Console.WriteLine("Escape: toy closed " + (gestore == null) + ", menu shown " + controller.menu.activeSelf +
            ", options shown " + controller.opzioni.activeSelf);

        foreach (Exception e in Host.Exceptions) Console.WriteLine("Logged exception: " + e);
        return Host.Exceptions.Count == 0 ? 0 : 1;
    }
}

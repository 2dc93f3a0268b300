// Small replacement of the outside Vibration plugin (the phone's vibrator), written for this project: it records each request.
using System.Collections.Generic;
using UnityEngine;

public static class Vibration
{
    /// <summary>The length in milliseconds of every vibration asked for, in order, for the host to read.</summary>
    public static readonly List<long> requests = new List<long>();

    static Vibration() { Host.Resetting += requests.Clear; }

    public static void Vibrate(long milliseconds) => requests.Add(milliseconds);
}

// Small replacement of the outside NativeShare plugin (the phone's share sheet), written for this project: it records what was shared.
using System.Collections.Generic;
using UnityEngine;

public class NativeShare
{
    /// <summary>Every share sent, in order, for the host to read.</summary>
    public static readonly List<NativeShare> shared = new List<NativeShare>();

    static NativeShare() { Host.Resetting += shared.Clear; }

    public readonly List<string> files = new List<string>();
    public string subject = "", text = "";

    public NativeShare AddFile(string filePath) { files.Add(filePath); return this; }
    public NativeShare SetSubject(string subject) { this.subject = subject; return this; }
    public NativeShare SetText(string text) { this.text = text; return this; }
    public void Share() => shared.Add(this);
}

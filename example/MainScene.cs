/*
 * Builds in code the main scene's objects and the BUBBLEWRAP toy's object tree, setting by hand
 * every reference the engine would otherwise fill from the scene. Build makes the main camera, an
 * event system and the sound manager with its three AudioSources. It then makes a canvas holding
 * the Controller's menu, its icons and its hidden panels. BubbleWrap makes a toy root with its own
 * camera, a GestoreBubbleWrap with grid settings and placeholder assets, and a bubble template
 * placed off screen that the manager's prefabBolla points to. Asset supplies the placeholder
 * sprites and clips.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// The main scene as the engine would load it, built in code: camera, event system, GestoreSuoni with
/// its channels, Controller with menu, options, icons and panels; and the BUBBLEWRAP toy's prefab.
/// </summary>
public static class MainScene
{
    public static void Build()
    {
        Camera camera = Host.Create<Camera>("Main Camera");
        // The tag makes this the camera Camera.main returns; the toy's camera gets no tag, so
        // Camera.main never picks it.
        camera.tag = "MainCamera";
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);
        Host.Create<EventSystem>("EventSystem");

        // All three AudioSources sit on the one object, so GetComponents on the next line collects
        // each of them into canali.
        GestoreSuoni suoni = Host.Create("GestoreSuoni", null, typeof(GestoreSuoni), typeof(AudioSource), typeof(AudioSource), typeof(AudioSource)).GetComponent<GestoreSuoni>();
        suoni.canali = suoni.GetComponents<AudioSource>();

        Transform canvas = Host.Create("Canvas", null, typeof(RectTransform)).transform;
        Controller controller = Host.Create<Controller>("Controller");
        controller.volume = true;
        controller.vibrazione = true;
        controller.menu = Host.Create("Menu", canvas, typeof(RectTransform));
        controller.opzioni = Panel("Opzioni", canvas);
        // The two icons, and the overlay below, are children of the menu, so they show and hide
        // with it; the panels hang from the canvas instead.
        controller.spriteVolume = Host.Create("Volume", controller.menu.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        controller.spriteVibrazione = Host.Create("Vibrazione", controller.menu.transform, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        controller.suggestionObj = Panel("Suggestion", canvas);
        controller.compraPack = new[] { Panel("CompraPack", canvas) };
        controller.overlayPack = new[] { Host.Create("OverlayPack", controller.menu.transform, typeof(RectTransform)) };
        controller.ratePrompt = Panel("RatePrompt", canvas);
    }

    /// <summary>
    /// The panel is made inactive, so it starts hidden until other code activates it.
    /// </summary>
    static GameObject Panel(string name, Transform parent)
    {
        GameObject panel = Host.Create(name, parent, typeof(RectTransform));
        panel.SetActive(false);
        return panel;
    }

    /// <summary>The BUBBLEWRAP toy: its own camera, the wrap, a counter and the bubble template, off screen.</summary>
    public static GameObject BubbleWrap()
    {
        GameObject toy = Host.Prefab("Scene/BUBBLEWRAP");
        Camera camera = Host.Create<Camera>("Camera", toy.transform);
        camera.orthographic = true;
        camera.transform.position = new Vector3(0, 0, -10);

        GestoreBubbleWrap gestore = Host.Create<GestoreBubbleWrap>("BubbleWrap", toy.transform);
        gestore.xRighe = 5;
        gestore.yColonne = 4;
        gestore.distanzaX = gestore.distanzaY = 1.2f;
        gestore.marginLeft = -1.8f;
        gestore.marginTop = -2.4f;
        gestore.tempoRigenerazione = 1;
        gestore.spriteBolleSane = new[] { Asset.Sprite("sana") };
        gestore.spriteBolleRotte = new[] { Asset.Sprite("rotta") };
        gestore.suoniBolla = new[] { Asset.Clip("pop", 0.2f) };
        gestore.suonoApplauso = Asset.Clip("applauso", 2);
        gestore.scrittaBolle = Host.Create<TextMesh>("Contatore", toy.transform);

        GameObject bolla = Host.Create("Bolla", toy.transform, typeof(SpriteRenderer), typeof(CircleCollider2D), typeof(BollaImballaggio));
        // With an orthographic size of 5 and the camera at x 0, the view reaches only 5 × aspect
        // units sideways, so x 100 is off screen at any aspect below 20.
        bolla.transform.position = new Vector3(100, 0, 0);
        BollaImballaggio modello = bolla.GetComponent<BollaImballaggio>();
        // These references are set on the template itself, so anything made from prefabBolla
        // starts with them.
        modello.gestoreBolle = gestore;
        modello.spriteRenderer = bolla.GetComponent<SpriteRenderer>();
        modello.coll = bolla.GetComponent<CircleCollider2D>();
        modello.teleCamera = camera;
        gestore.prefabBolla = bolla;
        return toy;
    }
}

/// <summary>Plain placeholder art and sounds: the real ones are not part of the scripts.</summary>
public static class Asset
{
    /// <summary>
    /// The name is ignored: every call gives a new blank 4 × 4 sprite with its pivot in the middle.
    /// </summary>
    public static Sprite Sprite(string name) => UnityEngine.Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f));
    /// <summary>
    /// A mono clip at 44100 Hz whose length matches the seconds asked: 0.2 s gives 8820 samples,
    /// and 8820 / 44100 is 0.2 s again.
    /// </summary>
    public static AudioClip Clip(string name, float seconds) => AudioClip.Create(name, (int)(seconds * 44100), 1, 44100, false);
}

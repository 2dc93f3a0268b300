using System.Buffers.Binary;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AppPartsTests : Scena
{
    /// <summary>
    /// Starts the app with Avvia, then builds a BulletinBoard whose hidden board child holds a
    /// Versione Text. It runs one frame so the board can decide whether to show itself, and callers
    /// read the result through the Text's parent, which is the board.
    /// </summary>
    static Text Bacheca()
    {
        Avvia();
        BulletinBoard bacheca = Host.Create<BulletinBoard>("BulletinBoard");
        GameObject board = Host.Create("Board", bacheca.transform, typeof(RectTransform));
        board.SetActive(false);
        // bulletin is a non-public instance field, so it is set by reflection; if it were renamed,
        // GetField would return null and SetValue would throw a NullReferenceException.
        typeof(BulletinBoard).GetField("bulletin", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(bacheca, board);
        bacheca.versione = Host.Create("Versione", board.transform, typeof(RectTransform), typeof(Text)).GetComponent<Text>();
        Host.Frames(1);
        return bacheca.versione;
    }

    /// <summary>
    /// Builds a Bottone with two-frame sprite arrays for press, release and cancel, two 0.2-second
    /// clips and a 0.05 animation speed, wires azione as the persistent listener and runs one
    /// frame. J12 later waits 0.15 s and expects the second sprite of each pair by then.
    /// </summary>
    static Bottone Pulsante(UnityAction azione)
    {
        GameObject go = Host.Create("Bottone", null, typeof(RectTransform), typeof(Image), typeof(Bottone));
        Bottone b = go.GetComponent<Bottone>();
        b.sfondo = go.GetComponent<Image>();
        b.icona = Host.Create("Icona", go.transform, typeof(RectTransform), typeof(Image));
        b.velocitaAnimazione = 0.05f;
        b.spritePremuto = new[] { Asset.Sprite("p1"), Asset.Sprite("p2") };
        b.spriteRelease = new[] { Asset.Sprite("r1"), Asset.Sprite("r2") };
        b.spriteCancel = new[] { Asset.Sprite("c1"), Asset.Sprite("c2") };
        b.suonoPremuto = Asset.Clip("premuto", 0.2f);
        b.suonoLasciato = Asset.Clip("lasciato", 0.2f);
        b.evento.AddPersistentListener(azione);
        Host.Frames(1);
        return b;
    }

    static PointerEventData Puntatore() => new PointerEventData(EventSystem.current);

    /// <summary>
    /// Timeline from creation: at 0.1 s no Controller exists, and by 0.4 s a Controller and a main
    /// camera are in and the overlay has grown from zero scale. At 0.7 s the group is part-way
    /// faded, and by 1.6 s alpha is 0 and the splash is inactive but not destroyed.
    /// </summary>
    [Fact]
    public void J07_SplashLoadsMainAndFadesOutTheOverlay()
    {
        GameObject splash = Host.Create("Fader", null, typeof(RectTransform), typeof(CanvasGroup));
        RectTransform overlay = Host.Create("Overlay", splash.transform, typeof(RectTransform)).GetComponent<RectTransform>();
        overlay.localScale = Vector3.zero;
        Fader fader = splash.AddComponent<Fader>();
        fader.fader = overlay;
        fader.faderGroup = splash.GetComponent<CanvasGroup>();

        Host.Seconds(0.1f);
        Assert.Null(Object.FindObjectOfType<Controller>());
        Host.Seconds(0.3f);
        Assert.NotNull(Object.FindObjectOfType<Controller>());
        Assert.NotNull(Camera.main);
        Assert.True(overlay.localScale.x > 0);
        Assert.True(splash.activeSelf);

        Host.Seconds(0.3f);
        Assert.InRange(fader.faderGroup.alpha, 0.01f, 0.99f);
        Host.Seconds(0.9f);
        Assert.Equal(0, fader.faderGroup.alpha);
        Assert.False(splash.activeSelf);
        Assert.True(splash != null);
    }

    /// <summary>
    /// The board stays hidden on the first run and on a repeat of the same version, and shows once
    /// when the version changes from 1.0 to 1.1, with the new version as its text.
    /// </summary>
    [Fact]
    public void J08_BoardShowsOnlyForANewVersion()
    {
        Application.version = "1.0";
        Assert.False(Bacheca().transform.parent.gameObject.activeSelf);
        Assert.Equal("1.0", PlayerPrefs.GetString("CurrentVersion"));
        Assert.False(Bacheca().transform.parent.gameObject.activeSelf);

        Application.version = "1.1";
        Text testo = Bacheca();
        Assert.True(testo.transform.parent.gameObject.activeSelf);
        Assert.Equal("1.1", testo.text);
        Assert.False(Bacheca().transform.parent.gameObject.activeSelf);
    }

    [Fact]
    public void J09_SuggestionIsPostedThenThanksAndHides()
    {
        GameObject pannello = Avvia().suggestionObj;
        InputField campo = Host.Create("Campo", pannello.transform, typeof(RectTransform), typeof(InputField)).GetComponent<InputField>();
        GameObject invia = Host.Create("Invia", pannello.transform, typeof(RectTransform));
        Suggestion s = pannello.AddComponent<Suggestion>();
        s.textField = campo;
        s.pulsanteInvia = invia;
        s.container = pannello;
        pannello.SetActive(true);

        // A one-character text sends nothing: after 1.5 s there is no request, the panel is still
        // open and the send button keeps full scale.
        campo.text = "x";
        s.SendCoroutine();
        Host.Seconds(1.5f);
        Assert.Empty(WWW.requests);
        Assert.True(pannello.activeSelf);
        Assert.Equal(Vector3.one, invia.transform.localScale);

        campo.text = "More toys";
        s.SendCoroutine();
        // The request is recorded as soon as SendCoroutine returns, with the text under the
        // Suggestion form field; the thanks text replaces it one frame later.
        Assert.Equal("More toys", WWW.requests.Single().form.fields["Suggestion"]);
        Host.Frames(1);
        Assert.Equal("THANK YOU!", campo.text);
        Host.Seconds(0.6f);
        Assert.Equal(Vector3.zero, invia.transform.localScale);
        Assert.True(pannello.activeSelf);
        Host.Seconds(0.5f);
        Assert.False(pannello.activeSelf);

        // Reopening the panel clears the field and restores the send button's scale, so the next
        // suggestion starts fresh.
        pannello.SetActive(true);
        Assert.Equal("", campo.text);
        Assert.Equal(Vector3.one, invia.transform.localScale);
    }

    [Fact]
    public void J10_ShareWritesAScreenSizedPngAndSharesIt()
    {
        Avvia();
        // Deleting the target first keeps a file from an earlier run from passing the checks;
        // File.Delete does not throw when the file is absent.
        string file = Path.Combine(Application.temporaryCachePath, "shared img.png");
        File.Delete(file);
        ShareMio share = Host.Create<ShareMio>("Share");
        share.subject = "Look";
        share.text = "My toy";
        share.Share();
        Assert.False(File.Exists(file));

        Host.Frames(1);
        byte[] png = File.ReadAllBytes(file);
        Assert.Equal(new byte[] { 137, 80, 78, 71 }, png.Take(4));
        // A PNG starts with the 8-byte signature, then the 4-byte IHDR length and 4-byte IHDR
        // type, so the width is at offset 8 + 4 + 4 = 16 and the height at 20, both big-endian.
        Assert.Equal(Screen.width, BinaryPrimitives.ReadInt32BigEndian(System.MemoryExtensions.AsSpan(png, 16)));
        Assert.Equal(Screen.height, BinaryPrimitives.ReadInt32BigEndian(System.MemoryExtensions.AsSpan(png, 20)));
        NativeShare condiviso = NativeShare.shared.Single();
        Assert.Equal(file, condiviso.files.Single());
        Assert.Equal("Look", condiviso.subject);
        Assert.Equal("My toy", condiviso.text);
    }

    /// <summary>
    /// Builds a panel anchored at (10, 20) whose TransizioniUI appears from zero scale, zero alpha,
    /// an offset of (0, 100) and 90 degrees, with the move delayed 0.2 s. It disappears to zero
    /// scale and alpha. J11 expects the start pose (10, 20 - 100) = (10, -80) and a z angle of 270,
    /// which is -90 wrapped into 0 to 360.
    /// </summary>
    static TransizioniUI Transizione(bool entrata, bool uscita)
    {
        GameObject go = Host.Create("Pannello", null, typeof(RectTransform), typeof(Image));
        ((RectTransform)go.transform).anchoredPosition = new Vector2(10, 20);
        TransizioniUI t = go.AddComponent<TransizioniUI>();
        t.animazioneInEntrata = entrata;
        t.animazioneInUscita = uscita;
        t.scalaAppari = t.opacitaAppari = t.movimentoAppari = t.rotazioneAppari = true;
        t.scalaInizialeAppari = Vector3.zero;
        t.opacitaInizialeAppari = 0;
        t.vettoreMovimentoAppari = new Vector2(0, 100);
        t.gradiRotazioneAppari = 90;
        t.delayMovimentoAppari = 0.2f;
        t.scalaScompari = t.opacitaScompari = true;
        t.scalaFinaleScompari = Vector3.zero;
        t.opacitaFinaleScompari = 0;
        return t;
    }

    [Fact]
    public void J11_TransitionsShowAndHideInUnscaledTime()
    {
        // With timeScale 0 only unscaled time moves, so any progress the transitions make shows
        // they run on unscaled time.
        Time.timeScale = 0;
        TransizioniUI t = Transizione(true, true);
        RectTransform rect = (RectTransform)t.transform;
        Image img = t.GetComponent<Image>();
        int appari = 0, scompari = 0;
        t.callbackAppari.AddPersistentListener(() => appari++);
        t.callbackScompari.AddPersistentListener(() => scompari++);

        Host.Frames(1);
        Assert.Equal(Vector3.zero, rect.localScale);
        Assert.Equal(0, img.color.a);
        Assert.Equal(new Vector2(10, -80), rect.anchoredPosition);
        Assert.Equal(270, rect.eulerAngles.z, 0.01f);

        Host.Seconds(0.3f);
        // The entry animation has run since the first frame; right after Appari the scale is still
        // part-way, so this call does not send it back to zero.
        t.Appari();
        Assert.InRange(rect.localScale.x, 0.3f, 0.9f);
        Host.Seconds(0.3f);
        Assert.Equal(0, appari);
        Host.Seconds(0.15f);
        Assert.Equal(1, appari);
        Assert.Equal(Vector3.one, rect.localScale);
        Assert.Equal(1, img.color.a);
        Assert.Equal(new Vector2(10, 20), rect.anchoredPosition);
        Assert.True(Quaternion.Angle(Quaternion.identity, rect.rotation) < 0.01f);

        t.Scompari(t.disattivaAllUscita);
        Host.Seconds(0.3f);
        Assert.InRange(img.color.a, 0.05f, 0.95f);
        Assert.True(t.gameObject.activeSelf);
        Host.Seconds(0.3f);
        Assert.Equal(1, scompari);
        Assert.False(t.gameObject.activeSelf);
        Assert.Equal(Vector3.one, rect.localScale);
        Assert.Equal(1, img.color.a);

        // With onEnable set, activating the object starts the appear animation at once from zero
        // scale. The exit afterwards brings back the scale of 2 set before activation, not 1.
        t.onEnable = true;
        rect.localScale = V(2, 2, 2);
        t.gameObject.SetActive(true);
        Assert.Equal(Vector3.zero, rect.localScale);
        Host.Seconds(0.8f);
        Assert.Equal(2, appari);
        Assert.Equal(new Vector2(10, 20), rect.anchoredPosition);
        t.Scompari();
        Host.Seconds(0.6f);
        Assert.Equal(V(2, 2, 2), rect.localScale);
        t.Appari();
        Host.Seconds(0.8f);
        Assert.Equal(3, appari);
    }

    [Fact]
    public void J11_EntryAndExitFlagsSwitchEachSideOff()
    {
        // With both flags off, the panel keeps scale 1 from the first frame, Scompari neither
        // hides nor deactivates it, and no callback fires.
        TransizioniUI t = Transizione(false, false);
        int chiamate = 0;
        t.callbackAppari.AddPersistentListener(() => chiamate++);
        t.callbackScompari.AddPersistentListener(() => chiamate++);
        Host.Frames(1);
        Assert.Equal(Vector3.one, t.transform.localScale);
        t.Scompari();
        Host.Seconds(1);
        Assert.True(t.gameObject.activeSelf);
        Assert.Equal(Vector3.one, t.transform.localScale);
        Assert.Equal(0, chiamate);
    }

    [Fact]
    public void J12_ButtonPressesReleasesAndCancels()
    {
        Avvia();
        int eventi = 0;
        Bottone b = Pulsante(() => eventi++);
        AudioSource canale = Singleton<GestoreSuoni>.Instance.canali[0];

        b.OnPointerDown(Puntatore());
        Assert.Same(b.spritePremuto[0], b.sfondo.sprite);
        Assert.Same(b.suonoPremuto, canale.clip);
        Assert.True(canale.isPlaying);
        Assert.Equal(new long[] { 20 }, Vibration.requests);
        Host.Seconds(0.15f);
        Assert.Same(b.spritePremuto[1], b.sfondo.sprite);
        Assert.Equal(new Vector3(0.9f, 0.9f, 0.9f), b.icona.transform.localScale);

        b.OnPointerUp(Puntatore());
        Assert.Same(b.spriteRelease[0], b.sfondo.sprite);
        Assert.Same(b.suonoLasciato, canale.clip);
        Assert.Equal(1, eventi);
        Host.Seconds(0.15f);
        Assert.Same(b.spriteRelease[1], b.sfondo.sprite);
        Assert.Equal(Vector3.one, b.icona.transform.localScale);

        b.OnPointerDown(Puntatore());
        // Leaving the button while pressed switches to the cancel sprites, and the release after
        // it does not fire the event, so eventi stays at 1.
        b.OnPointerExit(Puntatore());
        Assert.Same(b.spriteCancel[0], b.sfondo.sprite);
        b.OnPointerUp(Puntatore());
        Host.Seconds(0.15f);
        Assert.Same(b.spriteCancel[1], b.sfondo.sprite);
        Assert.Equal(1, eventi);
    }

    [Fact]
    public void J13_SwitchTogglesItsSprite()
    {
        Avvia();
        BottoneSwitch sw = Host.Create<BottoneSwitch>("Switch");
        Bottone b = Pulsante(sw.CambiaSprite);
        sw.immagine = b.icona.GetComponent<Image>();
        sw.spriteOff = sw.immagine.sprite = Asset.Sprite("off");
        sw.spriteOn = Asset.Sprite("on");

        b.OnPointerDown(Puntatore());
        b.OnPointerUp(Puntatore());
        Assert.Same(sw.spriteOn, sw.immagine.sprite);
        b.OnPointerDown(Puntatore());
        b.OnPointerUp(Puntatore());
        Assert.Same(sw.spriteOff, sw.immagine.sprite);
    }

    [Fact]
    public void J15_OnlyItemsBetweenTheBoundsAreActive()
    {
        Transform contenuto = Host.Create("Contenuto").transform;
        GameObject[] voci = new GameObject[5];
        for (int i = 0; i < voci.Length; i++)
        {
            voci[i] = Host.Create("Voce" + i, contenuto);
            // Items sit at y = -4, -2, 0, 2 and 4; with the bounds at 3 and -3, only the middle
            // three are active: false, true, true, true, false.
            voci[i].transform.position = new Vector3(0, -4 + 2 * i, 0);
        }
        PoolingMenu menu = Host.Create<PoolingMenu>("PoolingMenu");
        menu.obj = voci;
        menu.su = Host.Create("Su").transform;
        menu.su.position = new Vector3(0, 3, 0);
        menu.giu = Host.Create("Giu").transform;
        menu.giu.position = new Vector3(0, -3, 0);

        Host.Frames(1);
        Assert.Equal(new[] { false, true, true, true, false }, voci.Select(v => v.activeSelf));
        // Raising the content by 2 moves the items to -2, 0, 2, 4 and 6, so the first three are in
        // bounds and the last two are turned off.
        contenuto.position = new Vector3(0, 2, 0);
        Host.Frames(3);
        Assert.Equal(new[] { true, true, true, false, false }, voci.Select(v => v.activeSelf));
    }

    [Fact]
    public void J16_KeyFiresTheCallbackOncePerPress()
    {
        InputFromKeyboard tastiera = Host.Create<InputFromKeyboard>("Tastiera");
        tastiera.tasto = KeyCode.B;
        int chiamate = 0;
        tastiera.callback.AddPersistentListener(() => chiamate++);
        // A key other than tasto does nothing. One press of B gives one call over three frames and
        // a second press one more, so the callback follows presses, not frames.
        Host.Key(KeyCode.A);
        Host.Frames(3);
        Assert.Equal(0, chiamate);
        Host.Key(KeyCode.B);
        Host.Frames(3);
        Assert.Equal(1, chiamate);
        Host.Key(KeyCode.B);
        Host.Frames(1);
        Assert.Equal(2, chiamate);
    }

    [Fact]
    public void J17_FpsCapAndTextRefreshedEveryFrequenza()
    {
        ShowFps fps = Host.Create("Fps", null, typeof(RectTransform), typeof(Text), typeof(ShowFps)).GetComponent<ShowFps>();
        fps.bloccaFps = true;
        fps.frequenza = 0.5f;
        Text testo = fps.GetComponent<Text>();
        Host.Frames(1);
        Assert.Equal(60, Application.targetFrameRate);
        Assert.Equal("", testo.text);
        Host.Seconds(0.5f);
        Assert.InRange(int.Parse(testo.text), 59, 60);

        // At timeScale 2 the text keeps its old reading for 5 frames. After 15 more it reads about
        // 30, half the earlier 60, so the rate is measured against scaled time.
        Time.timeScale = 2;
        Host.Frames(5);
        Assert.InRange(int.Parse(testo.text), 59, 60);
        Host.Frames(15);
        Assert.InRange(int.Parse(testo.text), 29, 30);
    }
}

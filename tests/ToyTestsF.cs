/*
 * Plays scripted touch, time and key input against a set of toy components and asserts the
 * visible, audio and vibration effects each one should produce. Each test calls Avvia first,
 * builds its component's fields by hand from empty objects, colliders, clips and materials, and
 * then advances one frame with Host.Frames(1) before any input is given. The small static helpers
 * build scenery and wire Touchable events. Mossa picks tic-tac-toe moves for J76.
 * Vibration.requests is read across a whole test, so its expected contents build up from the
 * test's earlier steps.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Xunit;

public class ToyTestsF : Scena
{
    /// <summary>An empty object at a local position under <paramref name="padre"/>.</summary>
    static Transform PuntoLocale(string n, float x = 0, float y = 0, Transform padre = null) { Transform t = Host.Create(n, padre).transform; t.localPosition = V(x, y); return t; }
    /// <summary>
    /// Creates a BoxCollider object at local position p with collider size s, so touches need the
    /// collider to hit it.
    /// </summary>
    static GameObject Box(string n, Vector3 p, Vector3 s, Transform parent = null)
    {
        BoxCollider b = Host.Create<BoxCollider>(n, parent);
        b.transform.localPosition = p; b.size = s;
        return b.gameObject;
    }
    /// <summary>
    /// Adds a Touchable that answers to finger index dito and only to colliders on layer 0 (mask
    /// 1). It wires the press, keep and release callbacks as persistent listeners. J73 calls this
    /// twice on one object, once per finger.
    /// </summary>
    static void Toccabile(GameObject g, UnityAction<Tocco> press, UnityAction<Tocco> keep, UnityAction<Tocco> release, int dito = 0)
    {
        Touchable t = g.AddComponent<Touchable>();
        t.indiceTocco = dito; t.layerMask = 1;
        t.onPress.AddPersistentListener(press); t.onKeep.AddPersistentListener(keep); t.onRelease.AddPersistentListener(release);
    }
    static Material Materiale() => new Material((Shader)null);
    /// <summary>
    /// Reports one stationary touch at p and then runs s seconds of time, so keep-style handlers
    /// fire on every frame of that span.
    /// </summary>
    static void Tieni(Vector3 p, float s) { Host.Touches(Dito(p, TouchPhase.Stationary)); Host.Seconds(s); }

    [Fact]
    public void J70_VerticalStrokesFlipTouchedSequinsAndRigeneraRecolours()
    {
        Avvia();
        Sequin s = Crea<Sequin>("Trigger", default, null, typeof(SphereCollider));
        s.gameObject.layer = 2; s.myTrans = s.transform;
        s.prefabSequin = Crea("Sequin", V(50, 0), null, typeof(BoxCollider)); s.prefabSequin.layer = 8;
        s.direzioneOrientatoInAlto = PuntoLocale("Alto");
        s.direzioneOrientatoInAlto.rotation = Quaternion.Euler(90, 0, 0);
        s.angoloAltoSx = PuntoLocale("AltoSx", -2, 2); s.angoloBassoDx = PuntoLocale("BassoDx", 2, -2);
        s.gapTraRighe = 0.5f; s.distanzaTraFili = 0.35f; s.containerSequin = PuntoLocale("Container");
        s.coloriCausali = new[] { Color.red }; s.materialeSequin = Materiale();
        s.riflessoSprite = Crea<SpriteRenderer>("Riflesso"); s.riflesso = s.riflessoSprite.transform;
        s.sogliaVibra = 0.1f;
        // The fabric box sits at z = 1, behind the trigger, so drags reach the Touchable on it
        // while the sequins react through OnTriggerEnter.
        Toccabile(Box("Tessuto", V(0, 0, 1), V(10, 10, 0.1f)), s.OnPress, s.Tocca, s.FinisciTratto);
        Host.Frames(1);
        // Child 36 is one sequin from the grid built during the first frame. Sending
        // OnTriggerEnter by hand marks it as touched without moving any collider.
        Transform q = s.containerSequin.GetChild(36);
        s.SendMessage("OnTriggerEnter", q.GetComponent<Collider>());

        // A horizontal stroke is expected to leave the sequin at 90 degrees and request no
        // vibration, while the vertical strokes after it flip it.
        Trascina(V(-2, 0), V(2, 0), 5);
        Host.Seconds(0.5f);
        Assert.Equal(90, q.localEulerAngles.x, 1);
        Assert.Empty(Vibration.requests);
        Trascina(V(0, 1.5f), V(0, -1.5f), 5);
        Host.Seconds(0.5f);
        Assert.Equal(270, q.localEulerAngles.x, 1);
        // The downward stroke flips the sequin to 270 and records a single vibration request of 8.
        // The upward stroke then returns it to 90.
        Assert.Equal(new long[] { 8 }, Vibration.requests);
        Trascina(V(0, -1.5f), V(0, 1.5f), 5);
        Host.Seconds(0.5f);
        Assert.Equal(90, q.localEulerAngles.x, 1);

        s.coloriCausali = new[] { Color.green };
        // Rigenera is expected to rebuild the full grid of 64 sequins and apply the new single
        // colour to both the camera background and the sequin material.
        s.Rigenera();
        Assert.Equal(64, s.containerSequin.childCount);
        Assert.Equal(Color.green, Camera.main.backgroundColor);
        Assert.Equal(Color.green, s.materialeSequin.color);
    }

    [Fact]
    public void J71_TapStrikesTheBowlAndRubbingRaisesAFadingVolume()
    {
        Avvia();
        // With the camera 10 units above and pitched 90 degrees down, screen positions map onto
        // the flat bowl's top face, which is 6 by 6 units.
        Camera.main.transform.position = V(0, 10);
        Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
        GameObject g = Box("Ciotola", default, V(6, 0.2f, 6));
        SingingBowl b = g.AddComponent<SingingBowl>();
        b.suono = g.AddComponent<AudioSource>(); b.suonoDong = g.AddComponent<AudioSource>();
        b.suonoDongClip = Asset.Clip("dong", 2); b.teleCamera = Camera.main;
        b.layerMask = b.layerMask2 = 1; b.puntatore = PuntoLocale("Puntatore");
        b.collisore = g.transform; b.mazza = PuntoLocale("Mazza");
        b.pernoMazza = PuntoLocale("Perno"); b.sogliaTap = 0.2f;
        b.modificatoreVolume = 0.005f; b.velocitaFadeOutVolume = 0.5f;
        b.volumeLerpSpeed = b.lerpSpeed = 5;
        Host.Frames(1);

        // A quick tap at radius 2 strikes the bowl. It starts suonoDong and requests a vibration
        // of 4.
        Tap(V(2, 0));
        Assert.True(b.suonoDong.isPlaying);
        Assert.Equal(new long[] { 4 }, Vibration.requests);

        Tocca(V(2, 0), TouchPhase.Began);
        // Sixty moves of 4 degrees each trace 240 degrees of a circle of radius 2 around the Y
        // axis. This rubbing is expected to push the volume above 0.3.
        for (int i = 1; i <= 60; i++)
            Tocca(Quaternion.Euler(0, i * 4, 0) * V(2, 0), TouchPhase.Moved);
        Assert.True(b.suono.volume > 0.3f);
        Tocca(Quaternion.Euler(0, 240, 0) * V(2, 0), TouchPhase.Ended);
        Host.Touches();
        Host.Seconds(3);
        // Rubbing adds no vibration request. After release, velocitaFadeOutVolume lets three
        // seconds bring the volume under 0.05.
        Assert.Single(Vibration.requests);
        Assert.True(b.suono.volume < 0.05f);
        // The finger is held still for 0.3 s and then moved only 4 degrees, from 88 to 92. This
        // slow move is expected to keep b.volume under 0.1.
        Tocca(Quaternion.Euler(0, 88, 0) * V(2, 0), TouchPhase.Began);
        Host.Touches(Dito(Quaternion.Euler(0, 88, 0) * V(2, 0), TouchPhase.Stationary));
        Host.Seconds(0.3f);
        Tocca(Quaternion.Euler(0, 92, 0) * V(2, 0), TouchPhase.Moved);
        Assert.True(b.volume < 0.1f);
        Host.Touches();
    }

    [Fact]
    public void J72_DragDrawsAnEasedStrokeUndoAndCancellaRemoveThem()
    {
        Avvia();
        Box("Foglio", V(0, 0, 1), V(10, 10, 0.1f));
        SmoothInk ink = Crea<SmoothInk>("Ink");
        ink.layerMask = 1; ink.tocchiMassimi = 2;
        ink.velocitaLerp = 10; ink.prefabTocco = Crea("Scia", V(50, 0));
        ink.pennello = Crea<SpriteRenderer>("Pennello").transform; ink.containerScie = PuntoLocale("Scie");
        ink.suoni = new[] { Asset.Clip("ink", 1) };
        ink.pulsanteUndo = Crea("Undo"); ink.pulsanteCancella = Crea("Cancella");
        foreach (GameObject g in new[] { ink.pulsanteUndo, ink.pulsanteCancella }) g.SetActive(false);
        Host.Frames(1);

        // The first stroke makes child 0 of containerScie. After one second the eased stroke end
        // lies between x 1 and 1.9, short of the finger's x 2, and the brush sits exactly on it.
        Trascina(V(-2, 0), V(2, 0));
        Transform primo = ink.containerScie.GetChild(0);
        Host.Seconds(1);
        Assert.InRange(primo.position.x, 1, 1.9f);
        Assert.Equal(primo.position, ink.pennello.position);
        Assert.Same(ink.suoni[0], Canale().clip);
        // Drawing is expected to activate the undo and clear buttons, which start inactive.
        Assert.True(ink.pulsanteUndo.activeSelf && ink.pulsanteCancella.activeSelf);

        Trascina(V(-2, 3), V(2, 3));
        Assert.Equal(2, ink.containerScie.childCount);
        // Undo removes only the newest stroke and keeps the first one as child 0. With one stroke
        // left it hides the undo button. One frame is run first so the removal takes effect.
        ink.Undo();
        Host.Frames(1);
        Assert.Same(primo, ink.containerScie.GetChild(0));
        Assert.Equal(1, ink.containerScie.childCount);
        Assert.False(ink.pulsanteUndo.activeSelf);
        Trascina(V(-2, 3), V(2, 3));
        // Cancella clears every stroke, including the one just redrawn.
        ink.Cancella();
        Host.Frames(1);
        Assert.Equal(0, ink.containerScie.childCount);
        ink.TogglePennello();
        Assert.False(ink.pennello.gameObject.activeSelf);
    }

    [Fact]
    public void J74_SynthTouchesSetVolumePitchAndBarsThatFadeWithoutTouches()
    {
        Avvia();
        Synth sy = Crea<Synth>("Synth");
        sy.speaker = Host.Create("Speaker", null, Enumerable.Repeat(typeof(AudioSource), 8).ToArray()).GetComponents<AudioSource>();
        sy.rettangoli = Enumerable.Range(0, 8).Select(i => Host.Create("Barra", null, typeof(RectTransform)).GetComponent<RectTransform>()).ToArray();
        sy.velocitaFadeIn = sy.velocitaFadeInRettangoli = 0.5f; sy.velocitaFadeOut = 1;
        sy.velocitaFadeOutRettangoli = 600;
        Host.Frames(1);

        // Finger 0 is stationary at pixel (324, 960) and finger 1 moves at (1000, 1728). Each
        // finger drives its own speaker and bars, so speaker 0 and speaker 1 receive different
        // volumes and pitches.
        Host.Touches(Host.Touch(new Vector2(324, 960), TouchPhase.Stationary), Host.Touch(new Vector2(1000, 1728), TouchPhase.Moved, 1));
        Host.Frames(20);
        Assert.Equal(0.55f, sy.speaker[0].volume, 3);
        Assert.Equal(1, sy.speaker[0].pitch, 3);
        Assert.Equal(0.95f, sy.speaker[1].volume, 3);
        // 2 to the power 8/12 is the ratio of eight equal-tempered semitones, about 1.587.
        Assert.Equal(Mathf.Pow(2, 8 / 12f), sy.speaker[1].pitch, 3);
        Assert.InRange(sy.rettangoli[2].sizeDelta.y, 550, 600);
        Assert.InRange(sy.rettangoli[7].sizeDelta.y, 950, 1000);

        Host.Touches();
        // With no touches, two seconds at velocitaFadeOut 1 silence speaker 0. The bars, which
        // fade at 600 per second, drop to zero or below.
        Host.Seconds(2);
        Assert.Equal(0, sy.speaker[0].volume);
        Assert.True(sy.rettangoli[7].sizeDelta.y <= 0);
    }

    [Fact]
    public void J75_SqueezingPushesPasteOutAndAnEmptyTubeIsRefilledOffScreen()
    {
        Avvia();
        Toothpaste tp = Crea<Toothpaste>("Tubo", default, null, typeof(SkinnedMeshRenderer));
        // Two sectors hold 100 paste each. Each sector box sends its own index to PremiTubo and
        // also calls Suona while held.
        tp.mesh = tp.GetComponent<SkinnedMeshRenderer>(); tp.settori = new float[] { 100, 100 };
        tp.materialeDentifricio = Materiale(); tp.materialeOmbra = Materiale();
        tp.telecamera = Camera.main.transform; tp.suoni = new[] { Asset.Clip("squish", 1) };
        tp.velocitaSgonfio = 100;
        for (int i = 0; i < 2; i++)
        {
            SimpleOnKeep k = Box("Settore", V(i * 2 - 1, 0), Vector3.one).AddComponent<SimpleOnKeep>();
            k.layerMask = 1;
            k.onKeep.AddPersistentListener(tp.PremiTubo, i);
            k.onKeep.AddPersistentListener(tp.Suona);
        }
        Host.Frames(1);

        // Half a second on sector 1 at velocitaSgonfio 100 leaves 50 in it and 50 pushed out. The
        // cutoff of 0.75 matches 1 minus 50 of the 200 total.
        Tieni(V(1, 0), 0.5f);
        Assert.Equal(50, tp.settori[1], 0);
        Assert.Equal(50, tp.pastaUscita, 0);
        Assert.Equal(0.75f, tp.materialeDentifricio.GetFloat("_CutOff"), 2);
        Assert.Same(tp.suoni[0], Canale().clip);
        // After sector 0 is emptied, sector 1 is expected back at 100 with 100 paste out in total,
        // and blend shape 0 shows the emptied sector at full weight.
        Tieni(V(-1, 0), 1);
        Host.Touches();
        Host.Frames(1);
        Assert.Equal(0, tp.settori[0], 3);
        Assert.Equal(100, tp.settori[1], 3);
        Assert.Equal(100, tp.pastaUscita, 0);
        Assert.Equal(100, tp.mesh.GetBlendShapeWeight(0), 3);

        // Draining sector 1 for 0.95 s nearly empties the tube. After release the camera moves
        // right while the tube is refilled, then returns to x 0 with both sectors and the cutoff
        // restored.
        Tieni(V(1, 0), 0.95f);
        Host.Touches();
        Host.Frames(5);
        Assert.True(tp.telecamera.position.x > 1);
        Host.Seconds(1);
        Assert.Equal(new float[] { 100, 100 }, tp.settori);
        Assert.Equal(1, tp.materialeDentifricio.GetFloat("_CutOff"));
        Assert.Equal(0, tp.telecamera.position.x);
    }

    /// <summary>
    /// Splits the digit string into eight triplets of cell indices, the three rows, three columns
    /// and two diagonals of a 3x3 board. It returns the empty cell of the first triplet that holds
    /// two 1s, so player 1 completes a line. Otherwise it returns the first empty cell, or -1 when
    /// none is left. For example, with cells 0 and 1 set to 1 and cell 2 at 0, it returns 2.
    /// </summary>
    static int Mossa(int[] m)
    {
        for (int i = 0; i < 24; i += 3)
        {
            int[] c = "012345678036147258048246".Substring(i, 3).Select(x => x - '0').ToArray();
            if (c.Count(x => m[x] == 1) == 2 && c.Any(x => m[x] == 0)) return c.First(x => m[x] == 0);
        }
        return Array.IndexOf(m, 0);
    }

    [Fact]
    public void J76_TrisOpponentBlocksTheWinnerLineShowsAndFullBoardsReset()
    {
        Avvia();
        // A fixed seed makes the opponent's random choices the same on every run.
        UnityEngine.Random.InitState(7);
        TrisController t = Crea<TrisController>("Tris");
        Func<int, GameObject[]> uis = n => Enumerable.Range(0, n).Select(i => Host.Create("Cella", null, typeof(RectTransform), typeof(Image))).ToArray();
        t.xObj = uis(9); t.oObj = uis(9);
        t.lineeVittoria = uis(8); t.colori = new[] { Color.white, Color.blue, Color.red };
        t.suoni = Enumerable.Range(0, 4).Select(i => Asset.Clip("tris" + i, 0.5f)).ToArray();
        foreach (GameObject g in t.xObj.Concat(t.oObj).Concat(t.lineeVittoria)) g.SetActive(false);
        Host.Frames(1);

        t.CliccaHotspot(0);
        Host.Seconds(1.1f);
        Assert.Equal(1, t.matrice.Count(v => v == 2));
        int b = t.matrice[1] == 0 && t.matrice[2] == 0 ? 1 : 3;
        t.CliccaHotspot(b);
        Host.Seconds(1.1f);
        Assert.Equal(2, t.matrice[b == 1 ? 2 : 6]);

        bool vinto = false, pari = false;
        // Moves are played until at least one win and one draw have been seen, with a limit of 200
        // moves so the loop cannot run forever.
        for (int n = 0; n < 200 && !(vinto && pari); n++)
        {
            bool quasiPieno = t.matrice.Count(v => v == 0) == 1;
            t.CliccaHotspot(Mossa(t.matrice));
            GameObject linea = t.lineeVittoria.FirstOrDefault(l => l.activeSelf);
            // A win shows up as an active line together with clip 0 on channel 1. The line takes
            // player 1's colour, blue, with alpha compared at 1, and after one second it hides and
            // the board reads all zero.
            if (linea != null && Canale(1).clip == t.suoni[0])
            {
                Assert.Equal(Color.blue, linea.GetComponent<Image>().color with { a = 1 });
                vinto = true;
                Host.Seconds(1);
                Assert.False(linea.activeSelf);
                Assert.All(t.matrice, v => Assert.Equal(0, v));
            }
            else if (quasiPieno && linea == null)
            {
                Assert.Same(t.suoni[1], Canale(1).clip);
                Assert.All(t.matrice, v => Assert.Equal(0, v));
                Host.Seconds(1);
                Assert.All(t.matrice, v => Assert.Equal(0, v));
                pari = true;
            }
            // Waits long enough for the opponent's reply, or for a reset, before the next move.
            Host.Seconds(1.5f);
        }
        Assert.True(vinto && pari);
    }

    [Fact]
    public void J77_StrokesDrawTrailsAndSinkTheRakeTheWaveClearsThem()
    {
        Avvia();
        ZenGarden z = Crea<ZenGarden>("Zen");
        z.rastrello = Crea("Rastrello", V(3, -4), null, typeof(BoxCollider2D)).transform;
        z.rastrello.gameObject.layer = 8;
        Crea("BottoneOnda", V(-3, -4), null, typeof(BoxCollider2D)).layer = 9;
        // Mask 9 is included in layerMaskRastrello along with 8, while
        // layerMaskBottoneCancellaOnda selects only layer 9, where the wave button sits.
        z.layerMaskRastrello = (1 << 8) | (1 << 9); z.layerMaskBottoneCancellaOnda = 1 << 9;
        z.struttura = PuntoLocale("Struttura"); z.onda = Crea<SpriteRenderer>("Onda", V(0, -10));
        z.ondaTrans = z.onda.transform;
        z.sassi = new[] { Crea<SpriteRenderer>("Sasso"), Crea<SpriteRenderer>("Sasso") }; z.ondaAlto = PuntoLocale("Alto");
        z.ondaBasso = PuntoLocale("Basso", 0, -10); z.ditaObj = new[] { PuntoLocale("Dito"), PuntoLocale("Dito") };
        z.ondaEntra = z.ondaEsci = AnimationCurve.Linear(0, 0, 1, 1); z.tempoOndaEntra = z.tempoOndaEsci = 1;
        z.tempoSu = 0.5f; z.prefabScia = Crea("Scia", V(50, 0), null, typeof(TrailRenderer));
        z.prefabScia.tag = "ScieSabbiose"; z.suonoSabbia = Asset.Clip("sabbia", 1);
        z.suonoOnda = Asset.Clip("onda", 1);
        Host.Frames(1);

        // A drag draws a trail parented under z and leaves the first finger marker at the finger's
        // end point. It also pushes the rake below z 0 and plays the sand clip.
        Trascina(V(-1, 1), V(1, 1));
        Assert.Same(z.transform, GameObject.FindGameObjectsWithTag("ScieSabbiose").Last().transform.parent);
        Assert.True(Vector2.Distance(new Vector2(1, 1), z.ditaObj[0].position) < 0.01f);
        Assert.True(z.rastrello.position.z < 0);
        Assert.Same(z.suonoSabbia, Canale().clip);
        // Tapping the rake itself is expected to leave the number of tagged trail objects at two.
        Tap(z.rastrello.position);
        Assert.Equal(2, GameObject.FindGameObjectsWithTag("ScieSabbiose").Length);

        Tap(V(-3, -4));
        Assert.Same(z.suonoOnda, Canale().clip);
        // With linear curves and one-second in and out times, the wave reaches y 0 after one
        // second. It is back at -10 and fully transparent after two more.
        Host.Seconds(1);
        Assert.Equal(0, z.ondaTrans.position.y, 1);
        Host.Seconds(2);
        Assert.Equal(-10, z.ondaTrans.position.y, 1);
        Assert.Equal(0, z.onda.color.a);
        // Pressing B restores the wave's alpha to 1.
        Host.Key(KeyCode.B);
        Host.Frames(1);
        Assert.Equal(1, z.onda.color.a);
    }

    [Fact]
    public void J73_OneFingerStretchesAndFlingsTheBallTwoPinchIt()
    {
        Avvia();
        StretchBall sb = Crea<StretchBall>("Stretch");
        sb.centro = PuntoLocale("Centro"); sb.pallaContainer = Crea<Rigidbody>("Palla").transform;
        sb.meshPalla = Crea<SkinnedMeshRenderer>("Mesh"); sb.materiale = Materiale();
        sb.textureSpaventata = new Texture2D(1, 1); sb.textureDorme = new Texture2D(1, 1);
        sb.myAudio = Crea<AudioSource>("Audio"); sb.distanzaRitorno = 3;
        sb.maxTimerRitorno = 0.5f;
        GameObject sfondo = Box("Sfondo", V(0, 0, 0.05f), V(10, 10, 0.1f));
        for (int d = 0; d < 2; d++) Toccabile(sfondo, sb.EntraTocco, sb.Deforma, sb.EsciTocco, d);
        Host.Frames(1);
        Rigidbody rb = sb.pallaContainer.GetComponent<Rigidbody>();

        Tocca(default, TouchPhase.Began);
        // A pull from the centre down to y -2 is expected to set stretch blend shape 0 to 50,
        // switch to the scared texture and set the volume to 1.25/20.
        for (int i = 1; i <= 4; i++) Tocca(V(0, -0.5f * i), TouchPhase.Moved);
        Tocca(V(0, -2), TouchPhase.Stationary);
        Assert.Equal(50, sb.meshPalla.GetBlendShapeWeight(0), 1);
        Assert.Same(sb.textureSpaventata, sb.materiale.GetTexture("_MatCap"));
        Assert.Equal(1.25f / 20, sb.myAudio.volume, 2);
        Tocca(V(0, -2), TouchPhase.Ended);
        Host.Touches();
        Assert.True(sb.isFliyng);
        // Releasing the pull flings the ball straight up at 20 units per second.
        Assert.Equal(V(0, 20), rb.velocity);
        sb.pallaContainer.position = V(0, 5);
        // The ball is placed at y 5, beyond distanzaRitorno 3. After 1.5 s it stops flying,
        // settles between y 2 and y 3 and shows the sleeping texture.
        Host.Seconds(1.5f);
        Assert.False(sb.isFliyng);
        Assert.InRange(sb.pallaContainer.position.y, 2, 3);
        Assert.Same(sb.textureDorme, sb.materiale.GetTexture("_MatCap"));
        // A pull of only 1 unit is expected not to fling.
        Tocca(default, TouchPhase.Began);
        Tocca(V(0, -1), TouchPhase.Moved);
        Tocca(V(0, -1), TouchPhase.Ended);
        Host.Touches();
        Host.Seconds(1);
        Assert.False(sb.isFliyng);

        // Two fingers begin 2 apart and then move to 3 apart. allungamento follows that distance,
        // blend shape 1 takes 36 and the one-finger stretch shape returns to 0.
        Host.Touches(Dito(V(-1, 0), TouchPhase.Began), Dito(V(1, 0), TouchPhase.Began, 1));
        Host.Frames(1);
        Host.Touches(Dito(V(-1.5f, 0), TouchPhase.Moved), Dito(V(1.5f, 0), TouchPhase.Moved, 1));
        Host.Frames(2);
        Assert.Equal(3, sb.allungamento, 2);
        Assert.Equal(36, sb.meshPalla.GetBlendShapeWeight(1), 1);
        Assert.Equal(0, sb.meshPalla.GetBlendShapeWeight(0));
    }

    [Fact]
    public void J78_DraggingThePullScrubsClicksAndCountsZippers()
    {
        Avvia();
        Zipper zp = Crea<Zipper>("Zipper");
        zp.container = PuntoLocale("Container"); zp.pirulinoChiuso = PuntoLocale("Chiuso", 0, 3, zp.container);
        zp.pirulinoAperto = PuntoLocale("Aperto", 0, -3, zp.container);
        zp.limiteGiu = PuntoLocale("Limite", 0, -2.5f, zp.container); zp.pirulino = PuntoLocale("Pull", 0, 3, zp.container);
        zp.catena = PuntoLocale("Catena", 0, 0, zp.pirulino); zp.fineCatena = PuntoLocale("Fine", 0, 0, zp.catena);
        zp.fineCatena.localPosition = Vector3.forward;
        zp.catenaSu = PuntoLocale("Su", 0, -1.5f, zp.pirulino); zp.catenaGiu = PuntoLocale("Giu", 0, -0.5f, zp.pirulino);
        Toccabile(Box("Linguetta", V(0, -1), V(1, 1, 0.1f), zp.pirulino), zp.ToccaPull, zp.MuoviPull, zp.LasciaPull);
        AnimationClip clip = new AnimationClip { name = "Animazione_Zip", length = 2 };
        zp.myAnimation = Crea<Animation>("Zip"); zp.myAnimation2 = Crea<Animation>("Zip2");
        zp.myAnimation.AddClip(clip, clip.name); zp.myAnimation2.AddClip(clip, clip.name);
        zp.colori = new[] { Color.red }; zp.materiale = Materiale();
        zp.altoparlante = Crea<AudioSource>("Denti"); zp.altoparlante2 = Crea<AudioSource>("Fine");
        zp.altoparlante.clip = zp.suono = Asset.Clip("dente", 0.05f);
        zp.altoparlante2.clip = Asset.Clip("fine", 1); zp.sogliaRumore = 0.3f;
        zp.scrittaPunti = Crea<TextMesh>("Punti");
        Host.Frames(1);
        // The counter shows 1 after the first frame. One second then passes before any drag.
        Assert.Equal("1", zp.scrittaPunti.text);
        Host.Seconds(1);

        // The tab hangs 1 unit below the pull, so releasing the finger at y 0 leaves the pull at y
        // 1. The range 0.1 + 0.49/3 drives the clip time as 2 times range, because the clip is 2 s
        // long.
        Trascina(V(0, 2), V(0, 0));
        float lasciato = zp.pirulino.position.y;
        Assert.Equal(1, lasciato, 1);
        Assert.Equal(0.1f + 0.49f / 3, zp.range, 2);
        Assert.Equal(2 * zp.range, zp.myAnimation["Animazione_Zip"].time, 2);
        Assert.True(zp.altoparlante.isPlaying);
        Assert.Contains(7L, Vibration.requests);
        Host.Seconds(0.5f);
        // Once released, the pull keeps sliding down on its own.
        Assert.True(zp.pirulino.position.y < lasciato - 0.1f);

        // Dragging from one unit below the pull, where the tab sits, to y -5 fully opens the zip.
        // This plays the end clip and requests a vibration of 13.
        Trascina(zp.pirulino.position + Vector3.down, V(0, -5));
        Assert.True(zp.altoparlante2.isPlaying);
        Assert.Contains(13L, Vibration.requests);
        Host.Seconds(0.7f);
        // After 0.7 s the counter reaches 2 and the container rises above y 5. A second later the
        // container is back at 0 and the pull is back at y 3.
        Assert.Equal("2", zp.scrittaPunti.text);
        Assert.True(zp.container.position.y > 5);
        Host.Seconds(1);
        Assert.Equal(0, zp.container.position.y);
        Assert.Equal(3, zp.pirulino.position.y, 3);
    }
}

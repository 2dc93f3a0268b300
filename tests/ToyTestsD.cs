/*
 * Exercises toy components in xUnit facts built on Scena. Each fact builds its objects by hand,
 * fills their fields and persistent listeners, then drives them with simulated touches, gestures,
 * messages, frames and seconds before asserting on the resulting state. Three static helpers build
 * the shared pieces: hidden objects, layered box-collider touch targets and circular touch paths.
 * Every fact calls Avvia before wiring its objects, except J55, which builds its objects under the
 * LIBRO prefab root first and then calls Avvia().CreaScena.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ToyTestsD : Scena
{
    /// <summary>
    /// Creates the object with the given parent and component types and deactivates it at once. The
    /// toys receive pieces that start hidden, and the tests then count activeSelf to see which
    /// pieces the toy switched on.
    /// </summary>
    static GameObject Spento(string nome, Transform padre = null, params System.Type[] tipi)
    {
        GameObject go = Host.Create(nome, padre, tipi);
        go.SetActive(false);
        return go;
    }

    /// <summary>
    /// Puts a BoxCollider of the given size on the given layer and limits the Touchable's layerMask
    /// to that layer's bit. Layer 8 gives a mask of 1 &lt;&lt; 8 = 256, and the default layer 0
    /// gives a mask of 1.
    /// </summary>
    static Touchable Tasto(string nome, Vector3 pos, Vector3 size, int layer = 0)
    {
        Touchable t = Crea<Touchable>(nome, pos, null, typeof(BoxCollider));
        t.gameObject.layer = layer;
        t.GetComponent<BoxCollider>().size = size;
        t.layerMask = 1 << layer;
        return t;
    }

    /// <summary>
    /// Sends one touch along an arc of radius raggio around the origin. Angle 0 is straight up,
    /// since sin 0 and cos 0 give (0, raggio), and positive degrees turn clockwise toward +x. For
    /// example, Gira(0, 180, 12) takes 15-degree Moved steps from (0, 2) through (2, 0) to (0, -2),
    /// then ends with an Ended touch at the final point.
    /// </summary>
    static void Gira(float da, float gradi, int passi, float raggio = 2)
    {
        Vector3 Punto(float a) => new Vector3(Mathf.Sin(a * Mathf.Deg2Rad), Mathf.Cos(a * Mathf.Deg2Rad)) * raggio;
        Tocca(Punto(da), TouchPhase.Began);
        for (int i = 1; i <= passi; i++) Tocca(Punto(da + gradi * i / passi), TouchPhase.Moved);
        Tocca(Punto(da + gradi), TouchPhase.Ended);
        Host.Touches();
    }

    [Fact]
    public void J52_RompitrattaDragTogglesLightScoreAndCrickets()
    {
        Avvia();
        var t = Host.Create<InterruttoreRompitratta>("Interruttore");
        // The on and off buttons sit two units above and below the origin, and the switch starts
        // on with its knob at the on button.
        Touchable on = Tasto("On", V(0, 2), V(1, 1, 0.2f)), off = Tasto("Off", V(0, -2), V(1, 1, 0.2f));
        t.pernoCamera = Host.Create("Perno").transform;
        t.pulsante = Crea<Transform>("Pulsante", on.transform.position);
        t.posizioneOn = on.transform;
        t.posizioneOff = off.transform;
        t.acceso = true;
        t.suoni = new[] { Asset.Clip("click", 0.3f) };
        t.materiale = new Material((Shader)null);
        t.coloreAcceso = Color.yellow;
        t.scrittaPunti = Host.Create<TextMesh>("Punti");
        t.grilli = Host.Create<AudioSource>("Grilli");
        // The cricket volume starts at zero so that its value after three seconds can be checked
        // against a narrow band.
        t.grilli.volume = 0;
        // Each position has its own press and enter handlers, while both share OnRelease; the
        // drags below use all of them.
        on.onPress.AddPersistentListener(t.OnPressOnPosition);
        off.onPress.AddPersistentListener(t.OnPressOffPosition);
        on.onEnter.AddPersistentListener(t.OnEnterOnPosition);
        off.onEnter.AddPersistentListener(t.OnEnterOffPosition);
        on.onRelease.AddPersistentListener(t.OnRelease);
        off.onRelease.AddPersistentListener(t.OnRelease);
        Host.Frames(1);

        // This drag starts at the origin rather than on the on button, and the switch must stay
        // on.
        Trascina(Vector3.zero, off.transform.position);
        Assert.True(t.acceso);

        Trascina(on.transform.position, off.transform.position);
        Assert.False(t.acceso);
        Assert.Equal("1", t.scrittaPunti.text);
        Assert.Equal(t.coloreSpento, t.materiale.GetColor("_Color"));
        // The next toggle's click is checked on Canale(1), a different channel from this one.
        Assert.Same(t.suoni[0], Canale().clip);
        Host.Seconds(3);
        // After three seconds off, the volume must lie between 0.1 and 0.102, so any change in how
        // it rises breaks this bound.
        Assert.InRange(t.grilli.volume, 0.1f, 0.102f);
        Assert.Equal(off.transform.position, t.pulsante.position);

        Trascina(off.transform.position, on.transform.position);
        Assert.True(t.acceso);
        Assert.Equal("2", t.scrittaPunti.text);
        // No time passes before this check, so switching back on must cut the crickets to zero
        // immediately.
        Assert.Equal(0, t.grilli.volume);
        Assert.Same(t.suoni[0], Canale(1).clip);
    }

    [Fact]
    public void J53_LabirintoGoalSoundsAndBuildsANewMaze()
    {
        Avvia();
        var lab = Host.Create<Labirinto>("Labirinto");
        // The maze has three top pieces and three bottom pieces, all hidden; after each goal,
        // exactly one piece in each row must be active.
        lab.pezziSopra = Enumerable.Range(0, 3).Select(i => Spento("Sopra" + i, lab.transform)).ToArray();
        lab.pezziSotto = Enumerable.Range(0, 3).Select(i => Spento("Sotto" + i, lab.transform)).ToArray();
        lab.pallina = Host.Create("Pallina", null, typeof(Rigidbody2D), typeof(CircleCollider2D));
        lab.partenzaPallina = Crea<Transform>("Partenza", V(-1, 3));
        var goal = Host.Create("Traguardo", null, typeof(BoxCollider2D), typeof(LabirintoCollider)).GetComponent<LabirintoCollider>();
        goal.labirinto = lab;
        goal.suonoVittoria = Asset.Clip("vittoria", 1);
        Host.Frames(1);

        var labirinti = new HashSet<string>();
        for (int i = 0; i < 12; i++)
        {
            lab.pallina.transform.position = goal.transform.position;
            // The ball is placed on the goal and the trigger is invoked by message instead of
            // through physics.
            goal.SendMessage("OnTriggerEnter2D", lab.pallina.GetComponent<Collider2D>());
            Assert.Same(goal.suonoVittoria, Canale(1).clip);
            Assert.Equal(lab.partenzaPallina.position, lab.pallina.transform.position);
            Assert.Single(lab.pezziSopra, p => p.activeSelf);
            Assert.Single(lab.pezziSotto, p => p.activeSelf);
            // Each layout is recorded as six digits, top pieces first, for example 010001.
            labirinti.Add(string.Concat(lab.pezziSopra.Concat(lab.pezziSotto).Select(p => p.activeSelf ? 1 : 0)));
        }
        // One active piece out of three in each of two rows gives nine possible layouts, and
        // twelve goals must produce at least two of them.
        Assert.True(labirinti.Count > 1);
    }

    [Fact]
    public void J54_LavaLampForceSwingsBetweenTheLimits()
    {
        Avvia();
        var lamp = Host.Create("Lava", null, typeof(AreaEffector2D), typeof(LavaLamp)).GetComponent<LavaLamp>();
        lamp.areaEffector = lamp.GetComponent<AreaEffector2D>();
        // The force limit is 2 and the speed is 4.
        lamp.forzaMassima = 2;
        lamp.velocita = 4;
        var forze = new List<float>();
        for (int i = 0; i < 240; i++) { Host.Frames(1); forze.Add(lamp.areaEffector.forceMagnitude); }
        // The force must reach each limit of ±2 and pass it by no more than 4/60 ≈ 0.0667, with
        // 0.001 of tolerance.
        Assert.InRange(forze.Max(), 2f, 2f + 4f / 60 + 0.001f);
        Assert.InRange(forze.Min(), -2f - 4f / 60 - 0.001f, -2f);
    }

    [Fact]
    public void J55_ATurnedPageShowsItsNumberSoundsAndMovesTheStacks()
    {
        // Objects are created under the prefab root before the scene is built from it, so libro is
        // found again with FindObjectOfType after the first frame.
        Transform scena = Host.Prefab("Scene/LIBRO").transform;
        var libro = Crea<Libro>("Libro", default, scena);
        libro.book = Crea<Book>("Book", default, scena);
        // Flips are reported to libro.AA, and the page number and stack assertions below depend on
        // that call.
        libro.book.OnFlip.AddPersistentListener(libro.AA);
        libro.testo = Crea<Text>("Numero", default, scena, typeof(RectTransform));
        libro.suoni = new[] { Asset.Clip("pagina", 0.4f) };
        // Each stack marker is a RectTransform under the scene root at a given anchored y. The
        // side stacks move between the heights of posSopra (100) and posSotto (-100).
        RectTransform Rect(float y) { var rt = (RectTransform)Host.Create("Pila", scena, typeof(RectTransform)).transform; rt.anchoredPosition = new Vector2(0, y); return rt; }
        (libro.posSotto, libro.posSopra, libro.sottoSX, libro.sottoDX) = (Rect(-100), Rect(100), Rect(0), Rect(0));
        Sprite Pagina() => Asset.Sprite("pagina");
        (libro.copertina, libro.pagSXvuota, libro.pagDXvuota, libro.pagSX, libro.pagDX, libro.copertinaBack) = (Pagina(), Pagina(), Pagina(), Pagina(), Pagina(), Pagina());
        Avvia().CreaScena("LIBRO");
        Host.Frames(1);
        libro = Object.FindObjectOfType<Libro>();
        Book book = libro.book;

        Sprite[] pagine = book.bookPages;
        int n = pagine.Length;
        // The generated page count must be even and between 100 and 200.
        Assert.True(n % 2 == 0 && n >= 100 && n <= 200);
        Assert.Equal(new[] { libro.copertina, libro.pagSXvuota, libro.pagDX }, pagine.Take(3));
        Assert.Equal(new[] { libro.pagDXvuota, libro.copertinaBack }, pagine.Skip(n - 2));
        // Between the fixed pages, even indices hold right-side sprites and odd indices hold
        // left-side sprites, each either printed or blank.
        Assert.All(Enumerable.Range(3, n - 5), i => Assert.Contains(pagine[i], i % 2 == 0 ? new[] { libro.pagDX, libro.pagDXvuota } : new[] { libro.pagSX, libro.pagSXvuota }));
        // Turning back from the first page must leave currentPage at 0, play no sound and keep the
        // left stack hidden.
        book.TurnBack();
        Assert.Equal(0, book.currentPage);
        Assert.Equal("1", libro.testo.text);
        Assert.Null(Canale().clip);
        Assert.False(libro.sottoSX.gameObject.activeSelf);

        book.TurnForward();
        book.TurnForward();
        Assert.Equal("3", libro.testo.text);
        Assert.Same(libro.suoni[0], Canale().clip);
        Assert.True(libro.sottoSX.gameObject.activeSelf && libro.sottoDX.gameObject.activeSelf);
        // The page text and stack offsets fit currentPage rising by two per turn: text "3" and
        // fraction 4/n. For n = 100, Lerp(100, -100, 0.04) = 92, and the right stack mirrors it at
        // -92.
        Assert.Equal(Mathf.Lerp(100, -100, 4f / n), libro.sottoSX.anchoredPosition.y, 3);
        Assert.Equal(Mathf.Lerp(-100, 100, 4f / n), libro.sottoDX.anchoredPosition.y, 3);

        book.TurnBack();
        Assert.Equal("2", libro.testo.text);
        Assert.False(libro.sottoSX.gameObject.activeSelf);
        Assert.Equal(Mathf.Lerp(100, -100, 2f / n), libro.sottoSX.anchoredPosition.y, 3);

        // This is two turns more than are needed from page 2, so the extra turns check that the
        // book stops at page n and hides the right stack.
        for (int i = 0; i <= n / 2; i++) book.TurnForward();
        Assert.Equal(n, book.currentPage);
        Assert.False(libro.sottoDX.gameObject.activeSelf);
    }

    [Fact]
    public void J56_MagicBallShakeCloudsAndAnswerFadesIn()
    {
        Avvia();
        var palla = Host.Create<MagicBall>("MagicBall");
        palla.risposte = new[] { "Sì", "No", "Forse" };
        palla.scrittaRisposta = Host.Create<TextMesh>("Risposta");
        palla.suonoCassa = Host.Create<AudioSource>("Cassa");
        palla.suonoCassa.volume = 0;
        palla.telecamera = Host.Create("Telecamera").transform;
        palla.suonoAppari = Asset.Clip("appari", 1);
        palla.scrittaTutorial = Host.Create("Tutorial");
        palla.pernoDelPerno = Host.Create("Perno").transform;
        palla.spriteRisposta = Host.Create<SpriteRenderer>("Copertura");
        // The first frame reads straight down and the next 30 frames read a steady sideways value;
        // this change alone must not count as a shake.
        Input.acceleration = V(0, -1);
        Host.Frames(1);
        Input.acceleration = V(1, 0);
        Host.Frames(30);
        Assert.False(palla.hasShaked);

        void Scuoti()
        {
            // Twenty frames alternate x between +3 and -3, then the reading returns to the resting
            // (1, 0).
            for (int i = 0; i < 20; i++) { Input.acceleration = V(i % 2 == 0 ? 3 : -3, 0); Host.Frames(1); }
            Input.acceleration = V(1, 0);
        }
        Scuoti();
        Assert.False(palla.scrittaTutorial.activeSelf);
        Assert.Equal(1, palla.suonoCassa.volume);
        // Half a second after the shake, an answer must be set, the appear sound playing and the
        // box sound silent.
        Host.Seconds(0.5f);
        Assert.Contains(palla.scrittaRisposta.text, palla.risposte);
        Assert.Same(palla.suonoAppari, Canale().clip);
        Assert.Equal(0, palla.suonoCassa.volume);
        Host.Seconds(1);
        Assert.True(palla.rispostaRivelata);
        // One second later, the answer is revealed and the cover sprite's alpha has gone below
        // zero.
        Assert.True(palla.spriteRisposta.color.a < 0);

        // The channel is stopped so that the isPlaying check below proves the second shake plays
        // the sound again.
        Canale().Stop();
        Scuoti();
        // A new shake pushes the cover alpha back above 1 and hides the answer until the next
        // reveal.
        Assert.True(palla.spriteRisposta.color.a > 1);
        Assert.False(palla.rispostaRivelata);
        Host.Seconds(0.5f);
        Assert.True(Canale().isPlaying);
        Host.Seconds(1);
        Assert.True(palla.rispostaRivelata);
    }

    [Fact]
    public void J57_MandalaColoursUndoesPicksColourAndZooms()
    {
        Avvia();
        var m = Host.Create<Mandala>("Mandala");
        m.content = Host.Create("Content", m.transform, typeof(RectTransform)).transform;
        // Each ring has three hidden variants under content, and the Mandala must enable exactly
        // one variant per ring at start.
        GameObject[] Girone(string nome) => Enumerable.Range(0, 3).Select(i => Spento(nome + i, m.content, typeof(RectTransform), typeof(Image))).ToArray();
        m.primoGirone = Girone("Primo");
        m.secondoGirone = Girone("Secondo");
        m.terzoGirone = Girone("Terzo");
        m.selettoreColore = (RectTransform)Host.Create("Selettore", null, typeof(RectTransform)).transform;
        m.pulsanteUndo = Spento("Undo");
        Image rosso = Host.Create("Rosso", null, typeof(RectTransform), typeof(Image)).GetComponent<Image>();
        rosso.color = Color.red;
        rosso.rectTransform.anchoredPosition = new Vector2(120, -40);
        Host.Frames(1);
        foreach (GameObject[] girone in new[] { m.primoGirone, m.secondoGirone, m.terzoGirone })
            Assert.Single(girone, p => p.activeSelf);

        // Picking a colour must move the selector to the swatch's anchored position, (120, -40).
        m.SendColor(rosso);
        Assert.Equal(new Vector2(120, -40), m.selettoreColore.anchoredPosition);

        Image parte = m.primoGirone.First(p => p.activeSelf).GetComponent<Image>();
        m.Colora(parte);
        Assert.Equal(Color.red, parte.color);
        Assert.True(m.pulsanteUndo.activeSelf);
        // Colouring the same part a second time turns it white again, and Undo then restores the
        // red.
        m.Colora(parte);
        Assert.Equal(Color.white, parte.color);
        m.Undo();
        Assert.Equal(Color.red, parte.color);
        Assert.False(m.pulsanteUndo.activeSelf);

        // Scala sets the content's scale uniformly on all three axes.
        m.Scala(2.5f);
        Assert.Equal(Vector3.one * 2.5f, m.content.localScale);
    }

    [Fact]
    public void J58_MatitaTurnsShortensAndSwapsThePencil()
    {
        Avvia();
        var m = Host.Create<Matita>("Matita");
        // The sharpener is a 5 by 9 box at the origin, so every circle of radius 2 drawn by Gira
        // stays on it.
        Touchable temperino = Tasto("Temperino", Vector3.zero, V(5, 9, 0.1f));
        m.centroAngolo = temperino.transform;
        m.matitaNelTemperino = Crea<Transform>("Dentro");
        m.matitaFuoriDalTemperino = Crea<Transform>("Fuori", V(0, 0, -3));
        m.containerMatita = Crea<Transform>("Container", m.matitaFuoriDalTemperino.position);
        m.manico = Host.Create("Manico", m.containerMatita).transform;
        m.ombraMatita = Host.Create("Ombra").transform;
        m.particelle = Host.Create<ParticleSystem>("Trucioli");
        m.suoniTempera = new[] { Asset.Clip("tempera", 0.1f) };
        // Sharpening finishes at 720 degrees of turning, and the pencil starts at normalised
        // length 0.
        m.maxGirata = 720;
        m.lunghezzaNormalizzata = 0;
        m.telecamera = Host.Create("Telecamera").transform;
        m.posCameraInizio = Crea<Transform>("CamInizio", V(0, 0, -10));
        // The camera's start and end point are the same transform, so the camera stays in place.
        m.posCameraFine = m.posCameraInizio;
        m.scrittaPunti = Host.Create<TextMesh>("Punti");
        m.velocitaInserimento = m.velocitaUscita = 0.5f;
        m.curvaInserimento = m.curvaUscita = AnimationCurve.Linear(0, 0, 1, 1);
        temperino.onPress.AddPersistentListener(m.Tocca);
        temperino.onDrag.AddPersistentListener(m.Gira);
        Host.Frames(1);
        // A half turn before the pencil is inserted adds no turning. Half a second later the
        // pencil is reported inserted.
        Gira(0, 180, 12);
        Assert.Equal(0, m.girataAttuale);
        Host.Seconds(0.5f);
        Assert.True(m.matitaInserita);

        // A full anticlockwise turn (negative degrees) adds nothing, while the following full
        // clockwise turn adds between 300 and 360 degrees.
        Gira(0, -360, 24);
        Assert.Equal(0, m.girataAttuale);
        Gira(0, 360, 24);
        Assert.InRange(m.girataAttuale, 300, 360);
        // The handle's z scale must follow Lerp(4, 0.6, girataAttuale / 720) to three decimals.
        Assert.Equal(Mathf.Lerp(4, 0.6f, m.girataAttuale / 720), m.manico.localScale.z, 3);
        Assert.True(m.particelle.isPlaying);
        Assert.Same(m.suoniTempera[0], Canale().clip);

        // Two more clockwise turns pass 720 degrees and complete the pencil. One second later the
        // score and the full handle length are checked, and another second later a fresh pencil is
        // back in.
        Gira(0, 720, 48);
        Assert.False(m.matitaInserita);
        Assert.Equal(1, m.matiteAppuntite);
        Host.Seconds(1);
        Assert.Equal("1", m.scrittaPunti.text);
        Assert.Equal(4, m.manico.localScale.z);
        Host.Seconds(1);
        Assert.True(m.matitaInserita);
        // matitaNelTemperino was created without a position, and the container must end at the
        // origin.
        Assert.Equal(Vector3.zero, m.containerMatita.position);
    }

    [Fact]
    public void J59_MinigolfAimShootHoleAndPowerCap()
    {
        Avvia();
        // The camera sits ten units up and looks straight down, so the touches below land on the
        // xz plane.
        Camera.main.transform.position = V(0, 10);
        Camera.main.transform.rotation = Quaternion.Euler(90, 0, 0);
        var g = Host.Create<Minigolf>("Minigolf");
        g.pallina = Host.Create("Pallina", null, typeof(Rigidbody), typeof(SphereCollider), typeof(TrailRenderer)).GetComponent<Rigidbody>();
        g.sciaPallina = g.pallina.GetComponent<TrailRenderer>();
        g.spawer = Crea<Transform>("Spawn", V(0, 0, 2));
        g.freccia = Spento("Freccia").transform;
        g.traiettoria = Spento("Traiettoria").transform;
        g.particelleVittoria = Host.Create<ParticleSystem>("Festa");
        g.scrittaPunti = Host.Create<TextMesh>("Punti");
        g.applauso = Asset.Clip("applauso", 2);
        g.posizioniBuche = new[] { Crea<Transform>("Buca0", V(1, 0, 4)), Crea<Transform>("Buca1", V(-1, 0, 4)), Crea<Transform>("Buca2", V(0, 0, 4.5f)) };
        g.buca = Host.Create("Buca", null, typeof(BoxCollider), typeof(TriggerCallback)).transform;
        g.buca.position = g.posizioniBuche[0].position;
        g.buca.GetComponent<TriggerCallback>().callbackEnter.AddPersistentListener(g.TriggerBuca);
        // The pad is on layer 8 at the spawn point, and its 0.15 by 0.15 box scaled by 40 covers 6
        // by 6 units.
        Touchable t = Tasto("Trigger", g.spawer.position, V(0.15f, 0.001f, 0.15f), 8);
        t.transform.localScale = Vector3.one * 40;
        g.trigger = t.transform;
        t.onPress.AddPersistentListener(g.OnPress);
        t.onKeep.AddPersistentListener(g.OnKeep);
        t.onRelease.AddPersistentListener(g.Lancia);
        Host.Frames(1);

        Tocca(g.spawer.position, TouchPhase.Began);
        Assert.True(g.freccia.gameObject.activeSelf);
        // Dragging from z = 2 back to z = -0.5, a distance of 2.5, must give a power near 6.5,
        // with the trajectory pointing forward, away from the drag.
        Tocca(V(0, 0, -0.5f), TouchPhase.Moved);
        Assert.True(g.traiettoria.gameObject.activeSelf);
        Assert.InRange(g.potenza, 6.45f, 6.55f);
        Assert.Equal(Vector3.forward, g.traiettoria.forward);
        Tocca(V(0, 0, -0.5f), TouchPhase.Ended);
        Host.Touches();
        Assert.InRange(g.pallina.velocity.z, 2.5f * 6.45f, 2.5f * 6.55f);

        // On holes i = 1, 2 and 3, the hole moves to position i % 3, which is 1, 2 and then 0,
        // wrapping back to the first position.
        for (int i = 1; i <= 3; i++)
        {
            g.pallina.transform.position = g.buca.position;
            g.buca.SendMessage("OnTriggerEnter", g.pallina.GetComponent<Collider>());
            Assert.Equal(i.ToString(), g.scrittaPunti.text);
            Assert.Equal(g.posizioniBuche[i % 3].position, g.buca.position);
            Assert.Equal(g.spawer.position, g.pallina.position);
        }
        Assert.Same(g.applauso, Canale().clip);

        // A drag of 5.5 units must hold the power at the cap of 8.
        Trascina(g.spawer.position, V(0, 0, -3.5f));
        Assert.Equal(8, g.potenza);
        Assert.Equal(8 * 5.5f, g.pallina.velocity.magnitude, 1);

        // A drag of 6.5 units must leave the ball with no velocity.
        Trascina(g.spawer.position, V(0, 0, -4.5f));
        Assert.Equal(Vector3.zero, g.pallina.velocity);
    }

    [Fact]
    public void J60_MirrorPaintDrawsMirroredPairsUndoAndClear()
    {
        Avvia();
        var mp = Host.Create<MirrorPaint>("MirrorPaint");
        var superficie = Host.Create<BoxCollider>("Superficie");
        // The drawing surface is 4 by 8 on layer 9, so x runs from -2 to 2 and its front face is
        // at z = -0.05.
        superficie.size = V(4, 8, 0.1f);
        superficie.gameObject.layer = 9;
        mp.layerMask = 1 << 9;
        mp.tocchiMassimi = 2;
        mp.prefabTocco = Spento("Scia", null, typeof(TrailRenderer));
        mp.prefabToccoMirror = Spento("SciaMirror", null, typeof(TrailRenderer), typeof(MirrorScia));
        mp.containerScie = Host.Create("Scie").transform;
        mp.pulsanteUndo = Spento("Undo");
        mp.pulsanteCancella = Spento("Cancella");
        Host.Frames(1);

        // The third stroke starts at x = 2.5, beyond the surface, so only the first two strokes
        // make a trail and its mirror, giving four children.
        Trascina(V(1, 1), V(1.5f, -1));
        Trascina(V(-1, 2), V(0.5f, 3));
        Trascina(V(2.5f, 0), V(1, 0));
        Host.Frames(1);
        Assert.Equal(4, mp.containerScie.childCount);
        Vicino(V(0.5f, 3, -0.05f), mp.sciaAttuale.transform.position);
        // The mirror trail sits at the reflection across x = 0, so (0.5, 3) becomes (-0.5, 3).
        Vicino(V(-0.5f, 3, -0.05f), mp.sciaAttualeMirror.transform.position);

        // Undo must remove the latest pair and hide the undo button. The remaining child 1 ends at
        // (-1.5, -1), the mirror of the first stroke's end (1.5, -1).
        mp.Undo();
        Host.Frames(1);
        Assert.Equal(2, mp.containerScie.childCount);
        Assert.False(mp.pulsanteUndo.activeSelf);
        Vicino(V(-1.5f, -1, -0.05f), mp.containerScie.GetChild(1).position);

        mp.Cancella();
        Host.Frames(1);
        Assert.Equal(0, mp.containerScie.childCount);
        // After Cancella, a stroke that starts off the surface must still add no children.
        Trascina(V(2.5f, 0), V(1, 0));
        Assert.Equal(0, mp.containerScie.childCount);
    }
}

/*
 * Exercises eight toy components in xUnit play-mode tests built on the Scena base. Each test
 * creates its scene objects by hand, fills the component's public fields, then steps frames,
 * seconds, touches and collision messages through Host. It asserts on transforms, on the clips
 * playing on the audio channels and on the values recorded in Vibration.requests. J37 is the one
 * test that builds its scene from MainScene rather than from individual objects.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ToyTestsB : Scena
{
    /// <summary>
    /// Eight seeds make each random pick repeatable. For every seed, the glass must give both
    /// sprites one shared colour from the list and the ball's material must get a listed colour.
    /// The HashSet check then needs at least two different glass colours across the seeds, so a
    /// pick that never varies fails.
    /// </summary>
    [Fact]
    public void J34_GlassAndStressBallPickOneRandomColour()
    {
        Color[] colori = { Color.red, Color.green, Color.blue, Color.yellow };
        var scelti = new System.Collections.Generic.HashSet<Color>();
        for (int seme = 0; seme < 8; seme++)
        {
            Random.InitState(seme);
            Bicchiere bicchiere = Crea<Bicchiere>("Bicchiere");
            bicchiere.colori = colori;
            bicchiere.sprites = new[] { Crea<SpriteRenderer>("Vetro"), Crea<SpriteRenderer>("Bordo") };
            StressBall palla = Crea<StressBall>("Palla");
            palla.colori = colori;
            palla.materiale = new Material((Shader)null);
            // One frame gives both components their start-up pick before the colours are read.
            Host.Frames(1);
            Assert.Contains(bicchiere.sprites[0].color, colori);
            Assert.Equal(bicchiere.sprites[0].color, bicchiere.sprites[1].color);
            Assert.Contains(palla.materiale.color, colori);
            scelti.Add(bicchiere.sprites[0].color);
        }
        Assert.True(scelti.Count > 1);
    }

    /// <summary>
    /// Dita puts 'sulla' stationary fingers on the 4×1 wheel at the origin and 'fuoriRuota' fingers
    /// at the off-wheel point. It waits two seconds for the turn to settle, then compares angles
    /// with Mathf.DeltaAngle, so 360 and 0 count as equal.
    /// </summary>
    [Fact]
    public void J35_WheelTurns45PerTouchAndComesBack()
    {
        Avvia();
        Bilancia bilancia = Crea<Bilancia>("Bilancia");
        BoxCollider2D ruota = Crea<BoxCollider2D>("Ruota");
        ruota.size = new Vector2(4, 1);
        bilancia.myCollider2D = ruota;
        bilancia.ruota = ruota.transform;
        bilancia.velocita = 5;
        bilancia.suono = Asset.Clip("cigolio", 0.5f);
        // (0, 3) lies off the wheel, whose 4×1 box reaches only 0.5 above and below the origin.
        Vector3 fuori = V(0, 3);

        void Dita(int sulla, int fuoriRuota, float gradi)
        {
            Host.Touches(Enumerable.Range(0, sulla + fuoriRuota).Select(i => Dito(i < sulla ? Vector3.zero : fuori, TouchPhase.Stationary, i)).ToArray());
            Host.Seconds(2);
            Assert.Equal(0, Mathf.DeltaAngle(ruota.transform.localEulerAngles.z, gradi), 1);
        }

        // The first Began touch on the wheel must play the creak clip and request a single
        // vibration of 5.
        Tocca(Vector3.zero, TouchPhase.Began);
        Assert.Same(bilancia.suono, Canale().clip);
        Assert.Equal(new long[] { 5 }, Vibration.requests);
        // The expected angles trace the rule under test. One finger on the wheel gives 45. One on
        // and one off give 90, so an off-wheel finger counts once any finger is on the wheel. A
        // lone off-wheel finger gives 0. Eight fingers give 8 × 45 = 360, read as 0. No fingers
        // return the wheel to 0.
        Dita(1, 0, 45);
        Dita(1, 1, 90);
        Dita(0, 1, 0);
        Dita(8, 0, 0);
        Dita(1, 0, 45);
        Dita(0, 0, 0);
    }

    /// <summary>
    /// A Began touch must pop the bubble at once: the plop clip plays, one vibration of 13 is
    /// recorded, and the collider is disabled so later touches miss it.
    /// </summary>
    [Fact]
    public void J36_TouchedBubblePopsFadesAndComesBackElsewhere()
    {
        Avvia();
        Bolla bolla = Crea<Bolla>("Bolla", V(1, 1), null, typeof(SpriteRenderer), typeof(CircleCollider2D));
        bolla.velocitaAnimazione = 2;
        bolla.tempoAnimazione = 0.5f;
        bolla.suoni = new[] { Asset.Clip("plop", 0.3f) };
        Host.Frames(1);
        Tocca(bolla.transform.position, TouchPhase.Began);
        Collider2D col = bolla.GetComponent<Collider2D>();
        Assert.Same(bolla.suoni[0], Canale().clip);
        Assert.Equal(new long[] { 13 }, Vibration.requests);
        Assert.False(col.enabled);

        // A Moved touch, then no touches, must add no second vibration. After 0.2 s the fade is
        // mid-way, with the _Threshold property between 0.3 and 0.99.
        Tocca(bolla.transform.position, TouchPhase.Moved);
        Host.Touches();
        Host.Seconds(0.2f);
        var blocco = new MaterialPropertyBlock();
        bolla.GetComponent<SpriteRenderer>().GetPropertyBlock(blocco);
        Assert.InRange(blocco.GetFloat("_Threshold"), 0.3f, 0.99f);
        Assert.Single(Vibration.requests);

        // By 0.6 s in all, past tempoAnimazione of 0.5, the bubble is back: collider enabled,
        // placed at y -6 with x inside ±2.5, and _Threshold reset to 0.
        Host.Seconds(0.4f);
        Assert.True(col.enabled);
        Assert.Equal(-6, bolla.transform.position.y);
        Assert.InRange(bolla.transform.position.x, -2.5f, 2.5f);
        bolla.GetComponent<SpriteRenderer>().GetPropertyBlock(blocco);
        Assert.Equal(0, blocco.GetFloat("_Threshold"));
    }

    /// <summary>
    /// The manager comes from the scene built by CreaScena, so it is looked up with
    /// FindObjectOfType. Bubble 4 expected at (-1.2, -1.2) pins the grid layout.
    /// </summary>
    [Fact]
    public void J37_BubbleWrapPopsCountsAndRegrows()
    {
        MainScene.BubbleWrap();
        Avvia().CreaScena("BUBBLEWRAP");
        Host.Frames(1);
        GestoreBubbleWrap gestore = Object.FindObjectOfType<GestoreBubbleWrap>();
        BollaImballaggio[] bolle = gestore.bolleImballaggio;
        Assert.Equal(18, gestore.bolle.Length);
        Assert.Equal(-1.2f, bolle[4].transform.position.x, 4);
        Assert.Equal(-1.2f, bolle[4].transform.position.y, 4);

        // One tap pops bubble 0, swaps in the first broken sprite, plays the first pop clip and
        // sets the counter to 1.
        Tap(bolle[0].transform.position);
        Assert.True(bolle[0].scoppiata);
        Assert.Same(gestore.spriteBolleRotte[0], bolle[0].spriteRenderer.sprite);
        Assert.Same(gestore.suoniBolla[0], Canale().clip);
        Assert.Equal("1", gestore.scrittaBolle.text);
        Assert.Equal(1, bolle.Count(b => b.scoppiata));

        // The other 17 bubbles are touched in one frame, one finger each with ids 0 to 16. The
        // last pop must therefore show 18 and play the applause clip.
        Host.Touches(bolle.Skip(1).Select((b, i) => Dito(b.transform.position, TouchPhase.Began, i)).ToArray());
        Host.Frames(1);
        Host.Touches();
        Assert.All(bolle, b => Assert.True(b.scoppiata));
        Assert.Equal("18", gestore.scrittaBolle.text);
        Assert.Same(gestore.suonoApplauso, Canale().clip);
        // Bubbles stay popped at 0.5 s and are all regrown with the first healthy sprite by 1.1 s.
        // The next tap pops just one bubble, and the counter keeps climbing to 19 rather than
        // restarting.
        Host.Seconds(0.5f);
        Assert.All(bolle, b => Assert.True(b.scoppiata));
        Host.Seconds(0.6f);
        Assert.All(bolle, b => Assert.Same(gestore.spriteBolleSane[0], b.spriteRenderer.sprite));
        Tap(bolle[5].transform.position);
        Assert.Equal(1, bolle.Count(b => b.scoppiata));
        Assert.Equal("19", gestore.scrittaBolle.text);
    }

    /// <summary>
    /// The bar's 1×3 box at the origin covers y from -1.5 to 1.5, so touches at y 1, 0.5 and 0 all
    /// land on it.
    /// </summary>
    [Fact]
    public void J38_BarPlaysItsNoteOncePerTouch()
    {
        Avvia();
        BottoneXilofono barra = Crea<BottoneXilofono>("Barra", default, null, typeof(BoxCollider2D));
        barra.myCollider = barra.GetComponent<BoxCollider2D>();
        ((BoxCollider2D)barra.myCollider).size = new Vector2(1, 3);
        barra.pitch = 1.5f;
        barra.suono = Asset.Clip("do", 1);
        barra.particella = Host.Create("Particelle", null, typeof(ParticleSystem));
        barra.particella.SetActive(false);

        // The Began touch must activate and play the particles at the touch point moved to z -2,
        // and play the bar's clip at pitch 1.5.
        Tocca(V(0, 1), TouchPhase.Began);
        Assert.True(barra.particella.activeSelf);
        Assert.True(barra.particella.GetComponent<ParticleSystem>().isPlaying);
        Vicino(V(0, 1, -2), barra.particella.transform.position, 1e-4f);
        Assert.Same(barra.suono, Canale().clip);
        Assert.Equal(1.5f, Canale().pitch);
        Assert.True(Canale().isPlaying);
        // Moved and Ended phases of the same touch must not replay the note: the vibrations stay a
        // single 9 until a separate tap adds a second.
        Tocca(V(0, 0.5f), TouchPhase.Moved);
        Tocca(V(0, 0.5f), TouchPhase.Ended);
        Assert.Equal(new long[] { 9 }, Vibration.requests);
        Tap(Vector3.zero);
        Assert.Equal(new long[] { 9, 9 }, Vibration.requests);
    }

    /// <summary>
    /// Coins sit at (-3, 0), (3, 0) and (0, 8). The goal collider carries the ColliderMonete tag,
    /// and each coin gets its index and a reference back to the camera script before the first
    /// frame.
    /// </summary>
    [Fact]
    public void J39_CameraFollowsCoinsAndGoalMovesWhenACoinPasses()
    {
        Avvia();
        Camera cam = Camera.main;
        CameraMonete monete = Crea<CameraMonete>("Monete", default, null, typeof(LineRenderer));
        Vector3[] posizioni = { V(-3, 0), V(3, 0), V(0, 8) };
        monete.monete = posizioni.Select((p, i) => Crea<TriggerMonete>("Moneta" + i, p).transform).ToArray();
        BoxCollider2D traguardo = Crea<BoxCollider2D>("Traguardo");
        traguardo.tag = "ColliderMonete";
        monete.cam = cam.transform;
        monete.myCam = cam;
        monete.linea = monete.GetComponent<LineRenderer>();
        monete.trigger = traguardo.transform;
        monete.triggerCollider = traguardo;
        monete.moneteGoal = new Transform[2];
        for (int i = 0; i < 3; i++)
        {
            monete.monete[i].GetComponent<TriggerMonete>().indice = i;
            monete.monete[i].GetComponent<TriggerMonete>().scriptMonete = monete;
        }
        Host.Frames(1);
        // The goal lies on coin 1 moved forward by one, and the line ends at coin 2. The goal's z
        // scale is the coin 1 to coin 2 distance, √(6² + 8²) = √73 ≈ 8.544, which is also the
        // expected orthographic size. The camera centres on the coins' box (x -3 to 3, y 0 to 8),
        // giving (0, 4).
        Assert.Equal(posizioni[1] + Vector3.forward, traguardo.transform.position);
        Assert.Equal(posizioni[2] + Vector3.forward, monete.linea.GetPosition(1));
        Assert.Equal(Vector3.Distance(posizioni[1], posizioni[2]), traguardo.transform.localScale.z, 4);
        Assert.Equal(Mathf.Sqrt(73), cam.orthographicSize, 4);
        Assert.Equal(V(0, 4, -10), cam.transform.position);

        // Coins 0 and 2 touch the goal and fill moneteGoal in that order, while coin 1 meets an
        // untagged collider and must not count. Coin 2 then moves to y 20, and the goal must jump
        // to coin 0 with the camera size widening to 15.
        monete.monete[0].gameObject.SendMessage("OnTriggerEnter2D", traguardo);
        monete.monete[2].gameObject.SendMessage("OnTriggerEnter2D", traguardo);
        monete.monete[1].gameObject.SendMessage("OnTriggerEnter2D", Crea<BoxCollider2D>("Altro"));
        monete.monete[2].position = V(0, 20);
        Host.Frames(1);
        Assert.Same(monete.monete[0], monete.moneteGoal[0]);
        Assert.Same(monete.monete[2], monete.moneteGoal[1]);
        Assert.Equal(posizioni[0] + Vector3.forward, traguardo.transform.position);
        Assert.Equal(posizioni[0] + Vector3.forward, monete.linea.GetPosition(0));
        Assert.Equal(15, cam.orthographicSize);
    }

    /// <summary>
    /// Expected gravity x is 0.5 × 9.81 = 4.905, and y is -0.5 × 9.81 - 1.5 = -6.405. The smaller
    /// 0.05 tilt on the next frame must leave gravity unchanged.
    /// </summary>
    [Fact]
    public void J40_TiltSetsGravityAndCanesSoundOnHits()
    {
        Avvia();
        Crea<GestoreBamboo>("Bamboo");
        Input.acceleration = V(0.5f, -0.5f);
        Host.Frames(1);
        Assert.Equal(new Vector2(4.905f, -6.405f), Physics2D.gravity);
        Input.acceleration = V(0.05f, -0.05f);
        Host.Frames(1);
        Assert.Equal(new Vector2(4.905f, -6.405f), Physics2D.gravity);

        CannaBamboo canna = Crea<CannaBamboo>("Canna", default, null, typeof(Rigidbody2D), typeof(BoxCollider2D));
        canna.sogliaRumore = 1;
        canna.suono = Asset.Clip("toc", 0.3f);
        // A relative speed of 0.5 is under sogliaRumore 1, so no clip plays. The (3, 4) hit has
        // speed 5 and must play the clip at volume 1.
        canna.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(0.5f, 0) });
        Assert.Null(Canale().clip);
        canna.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(3, 4) });
        Assert.Same(canna.suono, Canale().clip);
        Assert.Equal(1, Canale().volume);
    }

    /// <summary>
    /// The carrot prefab holds four kinematic pieces. The 6×6 cutting box sits at z -1 in front of
    /// them, with Affetta hooked to the Touchable's press event.
    /// </summary>
    [Fact]
    public void J41_SlicingCutsPiecesThenReplacesTheCarrot()
    {
        Avvia();
        GameObject prefab = Host.Prefab("Carota");
        CarotaPezzi pezzi = prefab.AddComponent<CarotaPezzi>();
        pezzi.pezziCarota = Enumerable.Range(0, 4).Select(i => Host.Create("Pezzo" + i, prefab.transform, typeof(Rigidbody), typeof(MeshCollider)).GetComponent<Rigidbody>()).ToArray();
        foreach (Rigidbody r in pezzi.pezziCarota) r.isKinematic = true;

        Carota carota = Crea<Carota>("Tagliere", V(0, 0, -1), null, typeof(BoxCollider), typeof(Animation), typeof(Touchable));
        carota.GetComponent<BoxCollider>().size = V(6, 6, 0.1f);
        carota.animazione = carota.GetComponent<Animation>();
        carota.animazione.clip = new AnimationClip { name = "Coltello", length = 0.1f };
        carota.suonoTaglio = Asset.Clip("taglio", 0.2f);
        carota.telecamera = Camera.main.transform;
        carota.prefabCarota = prefab;
        carota.posizioneCarotaSeduta = Crea<Transform>("Seduta");
        carota.posizioneCarotaEntra = Crea<Transform>("Entra", V(-8, 0));
        carota.posizioneCarotaEsce = Crea<Transform>("Esce", V(8, 0));
        carota.carota = Object.Instantiate(prefab);
        carota.scriptCarota = carota.carota.GetComponent<CarotaPezzi>();
        carota.scrittaPunti = Crea<TextMesh>("Punti");
        carota.canSlice = true;
        Touchable touchable = carota.GetComponent<Touchable>();
        touchable.layerMask = Physics.AllLayers;
        touchable.onPress.AddPersistentListener(carota.Affetta);
        GameObject prima = carota.carota;

        // The first cut sets tagli to 1, frees only piece 0, plays the cut clip and the knife
        // animation, and vibrates once with 10. After 0.3 s the camera must be at z -9.38, nearer
        // than its -10 rest.
        Tap(Vector3.zero);
        Assert.Equal(1, carota.tagli);
        Assert.False(carota.scriptCarota.pezziCarota[0].isKinematic);
        Assert.True(carota.scriptCarota.pezziCarota[1].isKinematic);
        Assert.Same(carota.suonoTaglio, Canale().clip);
        Assert.True(carota.animazione.isPlaying);
        Assert.Equal(new long[] { 10 }, Vibration.requests);
        Host.Seconds(0.3f);
        Assert.Equal(-9.38f, Camera.main.transform.position.z, 4);

        // Cuts 0.3 s apart each vibrate, three in all. A fourth tap only 0.2 s after the third
        // adds none.
        Tap(Vector3.zero);
        Host.Seconds(0.3f);
        Tap(Vector3.zero);
        Assert.Equal(3, Vibration.requests.Count);
        Host.Seconds(0.2f);
        Tap(Vector3.zero);
        Assert.Equal(3, Vibration.requests.Count);
        // One second later the old instance is destroyed (Unity's == null holds for destroyed
        // objects). One point is scored and shown, a fresh carrot sits at the origin, the camera
        // is back at -10 and slicing is allowed again.
        Host.Seconds(1);
        Assert.True(prima == null);
        Assert.Equal(1, carota.punti);
        Assert.Equal("1", carota.scrittaPunti.text);
        Assert.Equal(Vector3.zero, carota.carota.transform.position);
        Assert.Equal(-10, Camera.main.transform.position.z, 4);
        Assert.True(carota.canSlice);

        // The cut count restarts at 1, and the freed piece now belongs to the new instance's
        // CarotaPezzi.
        Tap(Vector3.zero);
        Assert.Equal(1, carota.tagli);
        Assert.False(carota.scriptCarota.pezziCarota[0].isKinematic);
    }

    /// <summary>
    /// The spinner is on layer 8 with a 5×5 box. Its centre sphere is on layer 9, just in front at
    /// local z -0.5. Each component gets its own mask, 1 &lt;&lt; 8 and 1 &lt;&lt; 9.
    /// </summary>
    [Fact]
    public void J42_SpinnerDragInertiaSoundAndCentreVibration()
    {
        Avvia();
        Spinner spinner = Crea<Spinner>("Spinner", default, null, typeof(BoxCollider), typeof(AudioSource));
        spinner.gameObject.layer = 8;
        spinner.GetComponent<BoxCollider>().size = V(5, 5, 0.2f);
        spinner.layerMask = 1 << 8;
        spinner.spinner = spinner.transform;
        spinner.myAudio = spinner.GetComponent<AudioSource>();
        spinner.sogliaToccato = 0.5f;
        spinner.clampInerzia = 30;
        spinner.modificatoreInerzia = 1;
        spinner.coefficenteFrenata = 10;
        GameObject centro = Host.Create("Centro", spinner.transform, typeof(SphereCollider), typeof(CentroSpinner));
        centro.layer = 9;
        centro.transform.localPosition = V(0, 0, -0.5f);
        CentroSpinner vibro = centro.GetComponent<CentroSpinner>();
        vibro.spinner = spinner;
        vibro.layerMask = 1 << 9;
        vibro.sogliaTimer = 0.1f;
        Host.Frames(1);

        // Punto turns an angle in degrees into a point on a radius-2 circle, moving clockwise from
        // the top as the angle grows. Lancia drags from 'da' through six 10° steps, lifts at 'da'
        // + 75°, then clears all touches.
        Vector3 Punto(float gradi) => Quaternion.Euler(0, 0, -gradi) * Vector3.up * 2;
        void Lancia(float da = 0)
        {
            Tocca(Punto(da), TouchPhase.Began);
            for (int a = 10; a <= 60; a += 10) Tocca(Punto(da + a), TouchPhase.Moved);
            Tocca(Punto(da + 75), TouchPhase.Ended);
            Host.Touches();
        }
        Lancia();
        // After the flick, inertia is expected at 15 - 10/60 ≈ 14.83. Volume tracks it as
        // angoloInerzia / clampInerzia (30), and no vibration occurs yet.
        Assert.Equal(15 - 10 / 60f, spinner.angoloInerzia, 3);
        Assert.Equal(spinner.angoloInerzia / 30, spinner.myAudio.volume, 4);
        Assert.Empty(Vibration.requests);

        float z = spinner.transform.eulerAngles.z;
        // After one second inertia is between 4.5 and 5.5, about 10 per second lower, in line with
        // coefficenteFrenata 10, and the spinner has turned. After another second, inertia and
        // volume are both 0.
        Host.Seconds(1);
        Assert.InRange(spinner.angoloInerzia, 4.5f, 5.5f);
        Assert.Equal(spinner.angoloInerzia / 30, spinner.myAudio.volume, 4);
        Assert.NotEqual(z, spinner.transform.eulerAngles.z, 1);
        Host.Seconds(1);
        Assert.Equal(0, spinner.angoloInerzia);
        Assert.Equal(0, spinner.myAudio.volume);
        // A flick from -70° gives the same inertia as one from 0°, so only the sweep counts. A
        // quick tap, then a 0.6 s hold at (0, 4) outside the 5×5 box, must leave it above 5.
        Lancia(-70);
        Assert.Equal(15 - 10 / 60f, spinner.angoloInerzia, 3);
        Tap(Punto(0));
        Tocca(V(0, 4), TouchPhase.Began);
        Host.Touches(Dito(V(0, 4), TouchPhase.Stationary));
        Host.Seconds(0.6f);
        Host.Touches();
        Assert.True(spinner.angoloInerzia > 5);
        Host.Seconds(2);

        // A held touch on the centre while spinning must give 2 to 4 vibrations of 3 over 0.4 s
        // with sogliaTimer 0.1. Inertia must be 0 by 0.7 s, well short of the 1.48 s that braking
        // at 10 per second from 14.8 would take. Once it stops, no further vibrations may come.
        Lancia();
        Host.Touches(Dito(Vector3.zero, TouchPhase.Began));
        Host.Frames(1);
        Host.Touches(Dito(Vector3.zero, TouchPhase.Stationary));
        Host.Seconds(0.4f);
        Assert.InRange(Vibration.requests.Count, 2, 4);
        Assert.All(Vibration.requests, r => Assert.Equal(3, r));
        Host.Seconds(0.3f);
        Assert.Equal(0, spinner.angoloInerzia);
        int vibrazioni = Vibration.requests.Count;
        Host.Seconds(0.5f);
        Assert.Equal(vibrazioni, Vibration.requests.Count);
        Host.Touches();
    }
}

/*
 * Drives more toy components through scripted touches, multi-point gestures, and collision or
 * trigger messages, then checks their state, sounds and vibration requests. Tatto and Sfondo add
 * Touchable targets to colliders, Gesto turns a list of points into a finely stepped touch with
 * screen-space deltas, and CanaleCon finds the channel holding a given clip. Most facts call
 * Avvia, wire their fields and listeners, and advance one or more frames before sending any input.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ToyTestsE : Scena
{
    /// <summary>
    /// The default mask of -1 has every bit set, so the Touchable accepts hits on any layer.
    /// </summary>
    static Touchable Tatto(Component c, int maschera = -1)
    {
        Touchable t = c.gameObject.AddComponent<Touchable>();
        t.layerMask = maschera;
        return t;
    }

    // The surface behind a toy that follows the finger, cast against on its own layer only.
    static Touchable Sfondo()
    {
        // The surface is placed at z = 2, behind toys at z 0, and scaled to 20 by 20. Its mask is
        // 1 << 9 = 512.
        var fondo = Crea<BoxCollider>("Sfondo", V(0, 0, 2));
        fondo.transform.localScale = V(20, 20, 1);
        fondo.gameObject.layer = 9;
        return Tatto(fondo, 1 << 9);
    }

    /// <summary>
    /// Returns the first GestoreSuoni channel whose clip is this clip, or null when no channel has
    /// it.
    /// </summary>
    static AudioSource CanaleCon(AudioClip clip) => Singleton<GestoreSuoni>.Instance.canali.FirstOrDefault(c => c.clip == clip);

    /// <summary>
    /// Each segment between consecutive points is split into ten Moved touches, each carrying the
    /// screen delta since the previous step. At least one point is needed, and a single point gives
    /// only Began and Ended at that point.
    /// </summary>
    static void Gesto(params Vector3[] punti)
    {
        Tocca(punti[0], TouchPhase.Began);
        for (int s = 1; s < punti.Length; s++)
            for (int i = 1; i <= 10; i++)
            {
                Vector3 da = Vector3.Lerp(punti[s - 1], punti[s], (i - 1) / 10f), a = Vector3.Lerp(punti[s - 1], punti[s], i / 10f);
                Tocca(a, TouchPhase.Moved, 0, Schermo(a) - Schermo(da));
            }
        Tocca(punti.Last(), TouchPhase.Ended);
        Host.Touches();
    }

    [Fact]
    public void J61_PadsRegrowAtRandomAndHardHitsSound()
    {
        Avvia();
        // A fixed seed makes the random regrowth repeatable.
        UnityEngine.Random.InitState(61);
        Ninfea n = Crea<Ninfea>("Ninfea", V(1, 2), null, typeof(SpriteRenderer));
        n.spriteFoglia = n.GetComponent<SpriteRenderer>();
        n.spriteFiore = Crea<SpriteRenderer>("Fiore", V(1, 2), n.transform);
        n.fiore = n.spriteFiore.gameObject;
        (n.coloriNinfea, n.coloriFiore) = (new[] { Color.green, Color.cyan }, new[] { Color.magenta, Color.yellow });
        n.suonoCollisione = Asset.Clip("tonfo", 0.3f);
        Host.Frames(1);
        var visti = new HashSet<(float, bool)>();
        for (int i = 0; i < 12; i++)
        {
            // In each cycle the pad starts near zero scale and grows within 0.55 s back at (1, 2)
            // with a palette colour. It is then moved away and made invisible, which must hide it,
            // and 0.32 s later it is small again.
            Assert.InRange(n.transform.localScale.x, 0, 0.1f);
            Host.Seconds(0.55f);
            Assert.InRange(n.transform.localScale.x, 0.45f, 0.7f);
            Assert.Equal(V(1, 2), n.transform.position);
            Assert.Contains(n.spriteFoglia.color, n.coloriNinfea);
            visti.Add((n.transform.localScale.x, n.fiore.activeSelf));
            n.transform.position = V(9, 9);
            n.SendMessage("OnBecameInvisible");
            Assert.False(n.gameObject.activeSelf);
            Host.Seconds(0.32f);
        }
        // Twelve cycles must produce more than six distinct scale and flower pairs, and the flower
        // must be seen both shown and hidden.
        Assert.True(visti.Count > 6 && visti.Select(v => v.Item2).Distinct().Count() == 2);

        // A relative speed of about 1.41 must be silent. A speed of 3 must play the thud and make
        // a single vibration request of 15.
        n.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(1, 1) });
        Assert.Null(CanaleCon(n.suonoCollisione));
        n.SendMessage("OnCollisionEnter2D", new Collision2D { relativeVelocity = new Vector2(3, 0) });
        Assert.NotNull(CanaleCon(n.suonoCollisione));
        Assert.Equal(15, Vibration.requests.Single());
    }

    [Fact]
    public void J62_FurTurnsTowardTheTouch()
    {
        Avvia();
        Pelo pelo = Crea<Pelo>("Pelo", default, null, typeof(SpriteRenderer), typeof(CircleCollider2D));
        pelo.mesh = Crea<Transform>("Mesh", default, pelo.transform);
        pelo.spriteRend = pelo.GetComponent<SpriteRenderer>();
        var dito = Crea<TrascinaOggetto>("Tocco", default, null, typeof(CircleCollider2D));
        // The finger object is both the object being dragged and the fur's tocco.
        dito.oggetto = pelo.tocco = dito.transform;
        Host.Frames(1);
        // After the touch at (0.001, 3), nearly straight up, the fur must still face (2, 1).
        foreach (var (punto, verso) in new[] { (V(2, 1), V(2, 1)), (V(0.001f, 3), V(2, 1)), (V(-1, -3), V(-1, -3)) })
        {
            Tocca(punto, TouchPhase.Moved);
            pelo.SendMessage("OnTriggerStay2D", dito.GetComponent<Collider2D>());
            Assert.True(Vector3.Angle(pelo.mesh.forward, verso) < 1);
        }
        pelo.CambiaColore(Color.red);
        Assert.Equal(Color.red, pelo.spriteRend.color);
    }

    [Fact]
    public void J63_PendulumsSwingClickAndSpeedWraps()
    {
        Avvia();
        var ctrl = Host.Create<PendoloController>("Pendoli");
        Pendolo p = Crea<Pendolo>("Pendolo", default, ctrl.transform);
        // The pendulum rests at z = 10 and swings through 30 degrees.
        p.transform.localEulerAngles = V(0, 0, 10);
        (p.angolo, p.suono) = (30, Asset.Clip("tic", 0.1f));
        (ctrl.velocita, ctrl.pendoli) = (2, new[] { p });
        // The angle check uses sin(Time.time * 4), so from a speed of 2 this call must give 4;
        // later calls go 6, 8, 10 and then wrap to 2.
        ctrl.AumentaVelocita();
        AudioSource canale = Canale();
        int clic = 0;
        for (int i = 0; i < 180; i++)
        {
            bool suonava = canale.isPlaying;
            Host.Frames(1);
            float seno = Mathf.Sin(Time.time * 4);
            // DeltaAngle turns a stored 350 into -10 before the comparison with 10 + 30·sin(4t).
            Assert.Equal(10 + seno * 30, Mathf.DeltaAngle(0, p.transform.localEulerAngles.z), 2);
            // A click is counted when the channel goes from silent to playing, and it must occur
            // near a peak, where |sin| > 0.9.
            if (canale.isPlaying && !suonava) { clic++; Assert.True(Mathf.Abs(seno) > 0.9f); }
        }
        // If the 180 frames span three seconds, 4t reaches 12 radians and passes peaks at about
        // 1.57, 4.71, 7.85 and 10.99.
        Assert.Equal(4, clic);
        foreach (float v in new[] { 6f, 8, 10, 2 })
        {
            ctrl.AumentaVelocita();
            Assert.Equal(v, p.velocita);
        }
    }

    /// <summary>
    /// Builds a square texture of side lato, filled with one colour, for use as a brush stamp.
    /// </summary>
    static Texture2D Tinta(int lato, Color colore)
    {
        var t = new Texture2D(lato, lato);
        t.SetPixels(Enumerable.Repeat(colore, lato * lato).ToArray());
        return t;
    }

    [Fact]
    public void J64_PaintLandsWhereTouchedAndEscapeClears()
    {
        Avvia();
        // An 8x8 board with a 64-pixel texture: world (x, y) is pixel ((x + 4) * 8, (y + 4) * 8).
        Pennello p = Crea<Pennello>("Lavagna", default, null, typeof(MeshRenderer), typeof(MeshCollider));
        p.transform.localScale = V(8, 8, 1);
        (p.meshCollider, p.rend) = (p.GetComponent<MeshCollider>(), p.GetComponent<MeshRenderer>());
        (p.pennelloGesso, p.pennelloCancellino) = (Tinta(4, Color.white), Tinta(6, Color.black));
        (Screen.width, Screen.height, p.tex) = (64, 64, new Texture2D[1]);
        (p.colori, p.coloreFoglio) = (new[] { Color.white, Color.red }, Color.black);
        p.materialeFoglio = new Material((Shader)null);
        p.cursorePennello = Crea<SpriteRenderer>("Gesso").gameObject;
        p.cursoreCancellino = Crea<Transform>("Cancellino").gameObject;
        (p.suonoTocco, p.suonoStriscia) = (Asset.Clip("tocco", 0.2f), Asset.Clip("striscia", 0.5f));
        p.magnitudeStriscia = 0.01f;
        p.vibrazione = true;
        Host.Frames(1);
        // The screen is 64 by 64, and tex has a single slot that the board fills and that is read
        // back here.
        Texture2D tex = p.tex[0];
        p.CambiaColore(1);
        // Colour 1 is red. The stroke runs from pixel (40, 40) to (48, 24), and the checked points
        // lie one pixel up and to the right of that line, while (20, 41) is far from it.
        Gesto(V(1, 1), V(2, -1));
        foreach (var (x, y) in new[] { (41, 41), (45, 33), (49, 25) }) Assert.Equal(Color.red, tex.GetPixel(x, y));
        Assert.Equal(Color.black, tex.GetPixel(20, 41));
        Assert.NotNull(CanaleCon(p.suonoTocco));
        Assert.NotNull(CanaleCon(p.suonoStriscia));
        Assert.Equal(7, Vibration.requests.Single());

        // The eraser, tapped at (1, 1), must turn pixel (41, 41) back to black.
        p.Cancellino();
        Tap(V(1, 1));
        Assert.Equal(Color.black, tex.GetPixel(41, 41));
        // Escape must reset every pixel to the paper colour.
        Host.Key(KeyCode.Escape);
        Host.Frames(1);
        Assert.All(tex.GetPixels(), c => Assert.Equal(Color.black, c));
        p.CambiaColore(1);
        // The stroke starts at x = -5, off the board (pixel -8). Pixel (13, 17) on the board, at
        // about x = -2.4, must still turn red.
        Gesto(V(-5, -2), V(-2, -2));
        Assert.Equal((Color.red, Color.black), (tex.GetPixel(13, 17), tex.GetPixel(21, 29)));
    }

    [Fact]
    public void J65_AllStonesEnterHeldOneDragsShakeScatters()
    {
        Avvia();
        SassiZen zen = Host.Create<SassiZen>("SassiZen");
        zen.numeroSassi = 4;
        zen.meshSassi = new[] { new Mesh(), new Mesh(), new Mesh(), new Mesh() };
        // Every collider mesh has the same 1 by 1 by 1 bounds.
        zen.colliderSassi = zen.meshSassi.Select(m => new Mesh { bounds = new Bounds(Vector3.zero, Vector3.one) }).ToArray();
        zen.scrittaTutorial = Crea<Transform>("Txt").gameObject;
        zen.sassiZenTutorial = Host.Create<SpriteRenderer>("Tut");
        (zen.posizionePietraCielo, zen.containerSassi) = (Crea<Transform>("Cielo", V(0, 4)), Crea<Transform>("Sassi"));
        Pietra pietra = Crea<Pietra>("Sasso", default, zen.transform, typeof(Rigidbody), typeof(MeshFilter), typeof(MeshCollider));
        pietra.gameObject.SetActive(false);
        (pietra.myRigid = pietra.GetComponent<Rigidbody>()).isKinematic = true;
        (pietra.meshFilter, pietra.meshCollider) = (pietra.GetComponent<MeshFilter>(), pietra.GetComponent<MeshCollider>());
        // The template stone is inactive, and a press on it calls PrendiPietra with pietra as the
        // argument.
        Tatto(pietra).onPress.AddPersistentListener(zen.PrendiPietra, pietra);
        zen.sassoPrefab = pietra.gameObject;
        Touchable fondo = Sfondo();
        fondo.onBeginDrag.AddPersistentListener(zen.OnBeginDrag);
        fondo.onKeep.AddPersistentListener(zen.OnKeep);
        fondo.onRelease.AddPersistentListener(zen.LasciaPietra);

        // After 1.35 s only the first stone is in. Each later stone must appear one frame after
        // the previous one is moved off (0, 4) to x = -2.25, -0.75, 0.75 or 2.25 at y = -2.
        Host.Seconds(1.35f);
        for (int i = 0; i < 4; i++)
        {
            Assert.Equal(i + 1, zen.pietreMesse);
            Pietra p = zen.sassi[i].GetComponent<Pietra>();
            Assert.Equal(V(0, 4), p.transform.position);
            Assert.Same(zen.meshSassi[p.tipoPietra], p.meshFilter.sharedMesh);
            // Consecutive stones must be of different types.
            Assert.True(i == 0 || zen.sassi[i - 1].GetComponent<Pietra>().tipoPietra != p.tipoPietra);
            p.transform.position = V(1.5f * i - 2.25f, -2);
            Host.Frames(1);
        }

        Rigidbody preso = zen.sassi[0].GetComponent<Rigidbody>();
        // Pressing the first stone must turn off both its kinematic state and its gravity.
        // Dragging it right and down must give x > 0, y < 0 and z exactly 0.
        Tocca(V(-2.25f, -2), TouchPhase.Began);
        Assert.False(preso.isKinematic || preso.useGravity);
        Tocca(V(-2.05f, -2), TouchPhase.Moved);
        Tocca(V(-1.85f, -2.1f), TouchPhase.Moved);
        Vector3 v = preso.velocity;
        Assert.True(v.x > 0 && v.y < 0 && v.z == 0);
        // Shake must leave the held stone's velocity unchanged and set every other stone moving.
        zen.Shake();
        Assert.Equal(v, preso.velocity);
        Assert.All(zen.sassi.Skip(1), s => Assert.NotEqual(Vector3.zero, s.GetComponent<Rigidbody>().velocity));
        Tocca(V(-1.85f, -2.1f), TouchPhase.Ended);
        Assert.True(preso.useGravity);
    }

    [Fact]
    public void J66_FlippersBumpersTargetDrainTilt()
    {
        Avvia();
        Pinball pb = Host.Create<Pinball>("Pinball");
        pb.scrittaPunti = Host.Create<TextMesh>("Punti");
        (pb.braccioSx, pb.braccioDx) = (Host.Create<HingeJoint2D>("Sx"), Host.Create<HingeJoint2D>("Dx"));
        (pb.potenzaAlzata, pb.potenzaRitorno) = (800, -300);
        // The flippers raise at 800 and return at -300, and the ball spawns at (2, -3) with the
        // drain line at y = -5.
        pb.pallinaRigid = Crea<Rigidbody2D>("Pallina", default, null, typeof(TrailRenderer));
        pb.pallina = pb.pallinaRigid.transform;
        (pb.spawner, pb.lineaMorte) = (Crea<Transform>("Spawner", V(2, -3)), Crea<Transform>("Morte", V(0, -5)));
        pb.telecamera = Camera.main.transform;
        pb.posizioniObiettivo = new[] { Crea<Transform>("A", V(-1, 2)), Crea<Transform>("B", V(1, 2)), Crea<Transform>("C", V(0, 3)) };
        (pb.obiettivo = Crea<Transform>("Obiettivo", default, null, typeof(Pinball_Obiettivo))).GetComponent<Pinball_Obiettivo>().scriptPinball = pb;
        pb.particelle = Host.Create<ParticleSystem>("Fx");
        Pinball_Bumper bumper = Host.Create<Pinball_Bumper>("Bumper");
        bumper.pinballScript = pb;
        Host.Frames(1);
        Assert.Equal(pb.spawner.position, pb.pallina.position);
        Assert.InRange(pb.pallinaRigid.velocity.y, 25, 30);

        Func<float[]> motori = () => new[] { pb.braccioSx.motor.motorSpeed, pb.braccioDx.motor.motorSpeed };
        // The motor speeds are listed left then right. A right touch gives {-300, -800}, a left
        // touch gives {800, 300}, and the first press makes one vibration request of 10.
        Tocca(V(1.5f, -4), TouchPhase.Began);
        Assert.Equal(new[] { -300f, -800 }, motori());
        Assert.Equal(10, Vibration.requests.Single());
        Tocca(V(1.5f, -4), TouchPhase.Ended);
        Tocca(V(-1.5f, -4), TouchPhase.Began);
        Assert.Equal(new[] { 800f, 300 }, motori());
        Host.Touches();

        // The bumper must grow to 1.5, and the target must add 15 points and move to a different
        // one of its three positions.
        bumper.SendMessage("OnTriggerEnter2D");
        Assert.Equal(1.5f, bumper.transform.localScale.x);
        Vector3 posto = pb.obiettivo.position;
        pb.obiettivo.SendMessage("OnTriggerEnter2D");
        Assert.Equal(15, pb.punteggio);
        Assert.Contains(pb.posizioniObiettivo, p => p.position == pb.obiettivo.position && p.position != posto);

        // Each drain below y = -5 must return the ball to the spawner and remove 10 points: 15
        // becomes 5, and 5 stops at 0.
        foreach (int punti in new[] { 5, 0 })
        {
            pb.pallina.position = V(0, -6);
            Host.Frames(1);
            Assert.Equal(punti.ToString(), pb.scrittaPunti.text);
            Assert.Equal(pb.spawner.position, pb.pallina.position);
        }

        // Tilt must move the camera away from (0, 0, -10), and after frameShake frames it must be
        // back there.
        pb.Tilt();
        Assert.NotEqual(V(0, 0, -10), pb.telecamera.position);
        Host.Frames(pb.frameShake);
        Assert.Equal(V(0, 0, -10), pb.telecamera.position);
    }

    [Fact]
    public void J67_RingDragMovesAndShapesWithinLimits()
    {
        Avvia();
        Pottery pot = Host.Create<Pottery>("Pottery");
        (pot.velocitaRotazione, pot.maxDeformazione) = (90, 0.5f);
        // The pot turns at 90 and each blend shape may reach 0.5.
        pot.vaso = Crea<Transform>("Vaso");
        pot.mesh = Crea<SkinnedMeshRenderer>("Mesh", default, pot.vaso);
        pot.meshVaso = pot.mesh.transform;
        pot.mesh.sharedMesh = new Mesh { blendShapeCount = 4 };
        pot.blendShapes = new float[4];
        pot.containerCollider = Crea<Transform>("Anelli", default, pot.vaso);
        pot.colliders = new Transform[2];
        // Two rings sit at y = 1.5 and y = 0, 1.25 units wide, and each is pressed, held and
        // released through the Pottery handlers.
        for (int i = 0; i < 2; i++)
        {
            var anello = Crea<BoxCollider>("Anello", V(0, 1.5f - 1.5f * i), pot.containerCollider);
            (pot.colliders[i] = anello.transform).localScale = V(1.25f, 1, 1.25f);
            Touchable t = Tatto(anello);
            t.onPress.AddPersistentListener(pot.Toccato);
            t.onKeep.AddPersistentListener(pot.Premuto);
            t.onRelease.AddPersistentListener(pot.Lasciato);
        }
        Host.Frames(1);

        // A rightward drag on the lower ring must select index 1 and push shape 3 to the maximum
        // of 0.5, on the mesh as well.
        Gesto(V(0.05f, 0), V(0.55f, 0));
        Assert.Equal(1, pot.indiceCollider);
        Assert.Equal(new[] { 0, 0, 0, 0.5f }, pot.blendShapes);
        Assert.Equal(0.5f, pot.mesh.GetBlendShapeWeight(3));
        // Dragging back to the left must return shape 3 to zero and leave shape 2 between 0.1 and
        // 0.5.
        Gesto(V(0.55f, 0), V(0.05f, 0));
        Assert.Equal(0, pot.blendShapes[3]);
        Assert.InRange(pot.blendShapes[2], 0.1f, 0.5f);

        // A downward drag must lower the rings to between y = -1.2 and -0.8, move the mesh to the
        // same height and leave the pot rotated about y.
        Gesto(V(-0.3f, 0), V(-0.3f, -0.6f));
        Assert.InRange(pot.containerCollider.position.y, -1.2f, -0.8f);
        Assert.Equal(pot.containerCollider.position.y, pot.meshVaso.position.y);
        Assert.NotEqual(0, pot.vaso.eulerAngles.y);
    }

    [Fact]
    public void J68_PiecesSnapAndSolvingStartsNextImage()
    {
        Avvia();
        Puzzle pz = Host.Create<Puzzle>("Puzzle");
        (pz.sogliaIncastro, pz.curvaIncastro) = (0.5f, AnimationCurve.Linear(0, 0, 1, 1));
        pz.griglia = Crea<Transform>("Griglia");
        pz.flash = Host.Create<SpriteRenderer>("Flash");
        pz.triggerOverlay = Crea<BoxCollider>("Overlay").gameObject;
        (pz.suonoVittoria, pz.suonoOtturatore) = (Asset.Clip("vittoria", 0.5f), Asset.Clip("otturatore", 0.2f));
        // All four image sets share the same two sprites.
        pz.spritePuzzle_1 = pz.spritePuzzle_2 = pz.spritePuzzle_3 = pz.spritePuzzle_4 = new[] { Asset.Sprite("a"), Asset.Sprite("b") };
        pz.incavi = new[] { Crea<Transform>("Incavo", V(-1, 2)), Crea<Transform>("Incavo", V(1, 2)) };
        pz.pezzi = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // The for variable is shared by every iteration, so each lambda needs its own copy;
            // otherwise each would read 2.
            int n = i;
            pz.pezzi[i] = Crea<Transform>("Pezzo", V(2 * i - 1, -3), null, typeof(SpriteRenderer), typeof(MeshCollider));
            Tatto(pz.pezzi[i]).onPress.AddPersistentListener(() => pz.PezzoSelezionato(n));
        }
        Touchable fondo = Sfondo();
        fondo.onBeginDrag.AddPersistentListener(pz.OnBeginDrag);
        fondo.onDrag.AddPersistentListener(pz.OnDrag);
        fondo.onRelease.AddPersistentListener(pz.OnRelease);
        Host.Frames(2);

        for (int giro = 0; giro < 2; giro++)
        {
            // Each round starts with the pieces shown in their sockets. After 2.4 s the overlay
            // hides and the pieces move to the two bottom spots, in either order.
            Assert.Equal(pz.incavi.Select(t => t.position), pz.pezzi.Select(t => t.position));
            Host.Seconds(2.4f);
            Assert.False(pz.triggerOverlay.activeSelf);
            Assert.Equal(new[] { V(-1, -3), V(1, -3) }, pz.pezzi.Select(t => t.position).OrderBy(p => p.x));

            // The drop point is about 0.36 from socket 0, under the 0.5 threshold, so the piece
            // snaps and sits exactly in its socket 0.2 s later.
            Gesto(pz.pezzi[0].position, V(-1.2f, 2.2f), V(-1.2f, 2.3f));
            Assert.True(pz.pezziMessi[0]);
            Host.Seconds(0.2f);
            Assert.Equal(pz.incavi[0].position, pz.pezzi[0].position);
            Gesto(pz.pezzi[1].position, V(1, 2), V(1.1f, 2));
            // The victory sound must not have played yet and must play within 0.7 s. A second
            // later the image index must have advanced modulo 4 and every piece must be cleared.
            Assert.Null(CanaleCon(pz.suonoVittoria));
            Host.Seconds(0.7f);
            Assert.NotNull(CanaleCon(pz.suonoVittoria));
            int immagine = pz.numPuzzle;
            Host.Seconds(1);
            Assert.Equal((immagine + 1) % 4, pz.numPuzzle);
            Assert.NotNull(CanaleCon(pz.suonoOtturatore));
            Assert.DoesNotContain(true, pz.pezziMessi);
        }
    }

    [Fact]
    public void J69_PunchesAndSideCooldown()
    {
        Avvia();
        SaccoBoxe s = Host.Create<SaccoBoxe>("Sacco");
        (s.asta, s.astaX) = (Host.Create<Rigidbody>("Asta"), Host.Create<Rigidbody>("AstaX"));
        s.particellaTransformSystem = Host.Create<ParticleSystem>("Fx");
        s.particellaTransform = s.particellaTransformSystem.transform;
        s.suonoPugno = Asset.Clip("pugno", 0.3f);
        s.scrittaPugni = Host.Create<TextMesh>("Pugni");
        s.tempoTraColpi = 0.5f;
        // Touch targets: a press on the centre box and a drag on either side box.
        Tatto(Crea<BoxCollider>("Centro")).onPress.AddPersistentListener(s.ColpitoCentro);
        Tatto(Crea<BoxCollider>("Sx", V(-1.8f, 0))).onDrag.AddPersistentListener(s.ColpitoSinistraSwipe);
        Tatto(Crea<BoxCollider>("Dx", V(1.8f, 0))).onDrag.AddPersistentListener(s.ColpitoDestraSwipe);
        Host.Frames(1);

        Tap(V(0.2f, 0.3f));
        // A tap at the centre must spin astaX on x, start the particles and the sound, and make a
        // vibration request of 7.
        Assert.True(s.astaX.angularVelocity.x > 0);
        Assert.True(s.particellaTransformSystem.isPlaying);
        Assert.NotNull(CanaleCon(s.suonoPugno));
        Assert.Equal(7, Vibration.requests.Single());
        // The side boxes are 1 unit wide at x = ±1.8, so a swipe from 1.5 to 2.1 starts on the
        // right box.
        Gesto(V(1.5f, 0), V(2.1f, 0.2f));
        Assert.Equal("1", s.scrittaPugni.text);
        // Swipes are 0.6 s apart, just longer than tempoTraColpi of 0.5.
        Host.Seconds(0.6f);
        Gesto(V(1.5f, 0), V(2.1f, 0.2f));
        Assert.Equal("2", s.scrittaPugni.text);
        float z = s.asta.angularVelocity.z;
        Assert.True(z > 0);
        Host.Seconds(0.6f);
        Gesto(V(-1.5f, 0), V(-2.1f, 0.2f));
        Assert.Equal("3", s.scrittaPugni.text);
        // A left hit after a right hit must lower the bar's z angular velocity.
        Assert.True(s.asta.angularVelocity.z < z);
    }
}

/*
 * Tests nine more toy components in the same style, wiring public fields by hand and stepping
 * frames, seconds, touches, mouse presses and trigger messages. Local shorthands build half-second
 * clips, bare transforms and touchable boxes, and check which clip is playing on a channel.
 * Assertions read positions, counters, playing clips and Vibration.requests. J51 differs from the
 * rest: it builds a scene prefab first and instantiates it through CreaScena.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;
using Xunit;

public class ToyTestsC : Scena
{
    /// <summary>
    /// Every clip made here lasts half a second.
    /// </summary>
    static AudioClip Clip(string n) => Asset.Clip(n, 0.5f);
    /// <summary>
    /// Suona checks both that clip c is on channel i and that the channel is still playing.
    /// </summary>
    static void Suona(AudioClip c, int i = 0) { Assert.Same(c, Canale(i).clip); Assert.True(Canale(i).isPlaying); }
    static Transform Punto(float x, float y, float z = 0) => Crea<Transform>("o", V(x, y, z));
    /// <summary>A touchable box of side <paramref name="s"/> at a world point.</summary>
    static Touchable Tasto(Vector3 p, float s = 1)
    {
        var t = Crea<Touchable>("o", p, null, typeof(BoxCollider));
        t.GetComponent<BoxCollider>().size = V(s, s, 0.1f);
        // Mask 1 selects only layer 0, Unity's Default layer, which new GameObjects start on.
        t.layerMask = 1;
        return t;
    }
    /// <summary>
    /// Parte also adds an AudioSource that J46 reads back, and hooks the four callbacks to the
    /// enter, keep, release and drag events in that order.
    /// </summary>
    static Transform Parte(Vector3 p, UnityAction entra, UnityAction<Tocco> tieni, UnityAction lascia, UnityAction<Tocco> gira, float s = 1)
    {
        Touchable t = Tasto(p, s);
        t.gameObject.AddComponent<AudioSource>();
        t.onEnter.AddPersistentListener(entra);
        t.onKeep.AddPersistentListener(tieni);
        t.onRelease.AddPersistentListener(lascia);
        t.onDrag.AddPersistentListener(gira);
        return t.transform;
    }

    /// <summary>
    /// The camera looks straight down (90° about x), so a drag over the flat 10×10 ground box moves
    /// in the x-z plane and its keep event drives Muovi. The grass grid spans (-1, ·, 1) to (1, ·,
    /// -1) with spacing 1.
    /// </summary>
    [Fact]
    public void J43_MowerFollowsTheFingerCutsAndTheLawnGrowsBack()
    {
        Avvia();
        var t = Crea<TagliaErba>("o");
        (t.telecamera = Camera.main.transform).rotation = Quaternion.Euler(90, 0, 0);
        t.posizioneCameraIniziale = t.posizioneCameraFinale = Punto(0, 10);
        var cesoie = Crea<Cesoie>("o");
        // Layer 2 is Unity's built-in Ignore Raycast layer; the shears and the blade prefab are
        // both put there.
        cesoie.gameObject.layer = 2;
        cesoie.scriptTagliaErba = t;
        t.cesoie = cesoie.transform;
        t.mesh = Punto(0, 0);
        t.prefab = Host.Prefab("Filo");
        t.prefab.AddComponent<BoxCollider>();
        t.prefab.layer = 2;
        t.containerFili = Punto(0, 0);
        t.angoloAltoSx = Punto(-1, 0, 1);
        t.angoloBassoDx = Punto(1, 0, -1);
        t.gapTraRighe = t.distanzaTraFili = 1;
        t.particelleErba = Crea<ParticleSystem>("o");
        t.altoparlante = Crea<AudioSource>("o");
        t.scrittaPunti = Crea<TextMesh>("o");
        var suolo = Tasto(Vector3.zero);
        suolo.GetComponent<BoxCollider>().size = V(10, 0.01f, 10);
        suolo.onKeep.AddPersistentListener(t.Muovi);
        // t.fili must be filled by this point, since later steps index it up to 3.
        Host.Seconds(0.6f);

        // After dragging to (2, 0, -3), the shears must reach that x and z while keeping their own
        // height, with the mower mesh 0.8 to 3 units away.
        Trascina(Vector3.zero, V(2, 0, -3));
        Vector3 c = cesoie.transform.position;
        Vicino(V(2, c.y, -3), c, 0.01f);
        Assert.InRange(Vector3.Distance(t.mesh.position, c), 0.8f, 3f);

        // Three cut blades must count 3 and be deactivated.
        foreach (GameObject filo in t.fili.Take(3)) cesoie.SendMessage("OnTriggerEnter", filo.GetComponent<Collider>());
        Host.Seconds(0.3f);
        Assert.Equal(3, t.filiTagliati);
        Assert.Equal(3, t.fili.Count(f => !f.activeSelf));

        // A fourth cut must start regrowth: all blades are active again by 0.6 s with the
        // container sunk below y 0, and it rises back to 0 one second later.
        cesoie.SendMessage("OnTriggerEnter", t.fili[3].GetComponent<Collider>());
        Host.Seconds(0.6f);
        Assert.All(t.fili, f => Assert.True(f.activeSelf));
        Assert.True(t.containerFili.position.y < 0);
        Host.Seconds(1);
        Assert.Equal(0, t.containerFili.position.y);
    }

    /// <summary>
    /// The die moves 0.1 and then 0.5 along x between frames before a face reports a hit. With
    /// sogliaSuono 5, the slow step must stay silent and the fast one must play the roll clip and
    /// vibrate once with 3.
    /// </summary>
    [Fact]
    public void J44_AFastHitRollsTheDieASlowOneIsSilent()
    {
        Avvia();
        Dado dado = Crea<Dado>("o");
        dado.suoni = new[] { Clip("r") };
        var faccia = Crea<ColliderDado>("o", default, dado.transform, typeof(BoxCollider));
        faccia.dado = dado;
        faccia.sogliaSuono = 5;
        Host.Frames(1);
        foreach (float passo in new[] { 0.1f, 0.5f })
        {
            dado.transform.position += Vector3.right * passo;
            Host.Frames(1);
            faccia.SendMessage("OnTriggerEnter", Crea<BoxCollider>("o"));
            if (passo < 0.5f) Assert.Null(Canale().clip);
        }
        Suona(dado.suoni[0]);
        Assert.Equal(new long[] { 3 }, Vibration.requests);
    }

    /// <summary>
    /// Seed 3 fixes the layout. The test taps envelope 3 expecting a heart, and only heart prefabs
    /// carry a Touchable whose tap calls Trovato.
    /// </summary>
    [Fact]
    public void J45_TheFoundEnvelopeSoundsAndReshufflesAShakeScatters()
    {
        Avvia();
        Random.InitState(3);
        var e = Crea<EnvelopeController>("o");
        GameObject Busta(bool cuore)
        {
            GameObject p = Host.Prefab("Busta");
            p.AddComponent<Rigidbody>();
            p.AddComponent<BoxCollider>().size = V(0.4f, 0.6f, 0.01f);
            if (cuore)
            {
                Touchable t = p.AddComponent<Touchable>();
                t.layerMask = 1;
                t.onTap.AddPersistentListener(e.Trovato);
            }
            return p;
        }
        e.listaBustePrefab = new[] { Busta(false) };
        e.listaBusteCuorePrefab = new[] { Busta(true), Busta(true) };
        // Left and bottom limits share one point and right and top another, so the spawn area runs
        // from (-2, -3) to (2, 3).
        e.limiteSx = e.limiteGiu = Punto(-2, -3);
        e.limiteDx = e.limiteSu = Punto(2, 3);
        e.busteDaCreare = 4;
        e.postoLetteraDaCercare = Punto(0, 4.5f);
        e.container = Punto(0, 0);
        e.shakeScript = Crea<Shake>("o");
        e.bloccoIsResetting = Crea("o");
        e.suonoTrovato = Clip("t");
        e.suonoShake = Clip("f");
        var scossa = Crea<ShakeTrigger>("o");
        scossa.callbackShake.AddPersistentListener(e.shakeScript.Scuoti);
        scossa.callbackShake.AddPersistentListener(e.RumoreShake);
        // The first frame reads a resting (0, -1). The jump to (3, 0) must fire callbackShake,
        // giving every envelope body a velocity and playing the shake clip on channel 1.
        Input.acceleration = V(0, -1);
        Host.Frames(1);
        var cuore = e.listaBusteObj[3];

        Input.acceleration = V(3, 0);
        Host.Frames(1);
        Assert.All(e.shakeScript.rigid, r => Assert.NotEqual(Vector3.zero, r.velocity));
        Suona(e.suonoShake, 1);

        // Envelope 0's position is saved so the reshuffle after the find can be seen to move it.
        Vector3 posto = e.listaBusteObj[0].transform.position;
        Tap(cuore.transform.position);
        Suona(e.suonoTrovato);
        Host.Seconds(1.1f);
        // A destroyed Unity object converts to false, so this checks the tapped heart is gone
        // after 1.1 s. Slot 3 must then hold a new active heart whose Rigidbody is Shake's entry
        // 3, with the other three bodies at rest.
        Assert.False(cuore);
        Assert.False(e.bloccoIsResetting.activeSelf);
        var nuovo = e.listaBusteObj[3];
        Assert.True(nuovo.activeInHierarchy && nuovo.GetComponent<Touchable>());
        Assert.Same(nuovo.GetComponent<Rigidbody>(), e.shakeScript.rigid[3]);
        Assert.NotEqual(posto, e.listaBusteObj[0].transform.position);
        Assert.All(e.shakeScript.rigid.Take(3), r => Assert.Equal(Vector3.zero, r.velocity));
        // SetRigidbody gets one object without a Rigidbody plus the new heart, and Scuoti must
        // still push the heart.
        e.shakeScript.SetRigidbody(new[] { Crea("o"), nuovo });
        e.shakeScript.Scuoti();
        Assert.NotEqual(Vector3.zero, nuovo.GetComponent<Rigidbody>().velocity);
    }

    /// <summary>
    /// The box layout is: button at (-2, 4), sphere at (0, 4), gears at (-2, 2) and (0, 2), both
    /// switch halves at (2, 2), joystick at (-2, 0), a side-2 wheel at the origin and the breathing
    /// pad at (2, 0).
    /// </summary>
    [Fact]
    public void J46_FidgetCubePartsAnswerTheFinger()
    {
        Avvia();
        var f = Crea<FidgetCube>("o");
        f.coloriCasuali = new[] { Color.green };
        f.materialePlastica = new Material((Shader)null);
        f.suonoBottone = Clip("a");
        f.suonoSfera = f.suonoIngranaggio = Clip("b");
        f.suonoInterrutore = Clip("c");
        f.velocitaRotazioneSferaX = f.velocitaRotazioneSferaY = f.velocitaIngranaggio = 6000;
        f.velocitaInterruttore = 0.2f;
        Touchable b = Tasto(V(-2, 4)), s = Tasto(V(0, 4)), giu = Tasto(V(2, 2)), su = Tasto(V(2, 2));
        f.bottoni = new[] { b.transform };
        b.onPress.AddPersistentListener(() => f.PremiBottone(0));
        f.sfera = f.sferaY = s.transform;
        s.onDrag.AddPersistentListener(f.GiraSfera);
        f.ingranaggi = new Transform[2];
        for (int i = 0; i < 2; i++)
        {
            // Copying i into n gives each press lambda its own gear index; lambdas capturing a
            // for-loop's i would all see its final value, 2.
            int n = i;
            Touchable r = Tasto(V(2 * i - 2, 2));
            r.onPress.AddPersistentListener(() => f.PrendiIngranaggio(n));
            r.onDrag.AddPersistentListener(f.GiraIngranaggio);
            f.ingranaggi[i] = r.transform;
        }
        (f.interruttore = Punto(2, 3)).localEulerAngles = V(0, 0, 80);
        (f.boxColliderInterruttoreSu = su.GetComponent<BoxCollider>()).enabled = false;
        f.boxColliderInterruttoreGiu = giu.GetComponent<BoxCollider>();
        giu.onTap.AddPersistentListener(f.AzionaInterruttore);
        su.onTap.AddPersistentListener(f.AzionaInterruttore);
        f.centroJoystick = Parte(V(-2, 0), f.EntraJoystick, f.KeepJoystick, f.LasciaJoystick, f.GiraJoystick);
        f.joystick = Punto(-2, 0, 1);
        f.centroGirello = Parte(Vector3.zero, f.EntraGirello, f.KeepGirello, f.LasciaGirello, f.GiraGirello, 2);
        f.girello = Crea("o", default, f.centroGirello).transform;
        Transform respiro = Parte(V(2, 0), f.EntraBreathe, f.KeepBreathe, f.LasciaBreathe, f.Breathe);
        f.audioSourceJoystick = f.centroJoystick.GetComponent<AudioSource>();
        f.audioSourceGirello = f.centroGirello.GetComponent<AudioSource>();
        f.audioSourceBreathe = respiro.GetComponent<AudioSource>();
        Host.Frames(1);

        float x = b.transform.localPosition.x;
        // The second tap right after the first must be ignored: one vibration of 15, and the
        // button pushed in by 0.01 to 0.2 along -x. It is back by 0.5 s, and a later tap vibrates
        // again.
        Tap(V(-2, 4));
        Tap(V(-2, 4));
        Suona(f.suonoBottone);
        Assert.Equal(new long[] { 15 }, Vibration.requests);
        Assert.InRange(b.transform.localPosition.x, x - 0.2f, x - 0.01f);
        Host.Seconds(0.5f);
        Assert.Equal(x, b.transform.localPosition.x, 4);
        Tap(V(-2, 4));
        Assert.Equal(2, Vibration.requests.Count(v => v == 15));

        // A diagonal drag across the sphere must turn it by more than a degree on both x and y.
        Trascina(V(-0.4f, 3.6f), V(0.4f, 4.4f));
        Assert.True(f.sfera.eulerAngles.x > 1 && f.sfera.eulerAngles.y > 1);
        // This drag at y 2 runs from x -0.4 to 0.4, inside gear 1's box (x -0.5 to 0.5), so only
        // gear 1 turns and its clip plays on channel 1.
        Trascina(V(-0.4f, 2), V(0.4f, 2));
        Assert.Equal(Quaternion.identity, f.ingranaggi[0].rotation);
        Assert.NotEqual(Quaternion.identity, f.ingranaggi[1].rotation);
        Suona(f.suonoIngranaggio, 1);

        // Only the lower half's collider starts enabled. The first tap flips the switch from 80°
        // to 100° and disables that half, so the second tap reaches the upper half and flips it
        // back to 80°.
        foreach (float z in new[] { 100f, 80f })
        {
            Tap(V(2, 2));
            Host.Seconds(0.3f);
            Assert.Equal(z, f.interruttore.localEulerAngles.z, 2);
            Assert.Equal(z == 80, giu.GetComponent<BoxCollider>().enabled);
        }
        Suona(f.suonoInterrutore);

        // Holding the joystick and sliding to (-1.6, 0.2) must raise its volume and tilt its
        // forward axis more than 10° from back, toward -x. Lifting the finger must silence it and
        // recentre it exactly.
        Tieni(V(-2, 0), V(-1.6f, 0.2f));
        Assert.True(f.audioSourceJoystick.volume > 0);
        Assert.True(Vector3.Angle(Vector3.back, f.joystick.forward) > 10 && f.joystick.forward.x < 0);
        Tocca(V(-1.6f, 0.2f), TouchPhase.Ended);
        Assert.Equal(0, f.audioSourceJoystick.volume);
        Assert.True(f.joystick.forward == Vector3.back);

        // Dragging from the top of the side-2 wheel to its right edge is a quarter turn clockwise,
        // expected as z 270.
        Trascina(V(0, 0.8f), V(0.8f, 0));
        Assert.Equal(270, f.girello.localEulerAngles.z, 0);

        // A moving hold on the breathing pad gives volume; a fresh hold that never moves drops it
        // to 0.
        Tieni(V(2, 0), V(2.4f, 0));
        Assert.True(f.audioSourceBreathe.volume > 0);
        Tieni(V(2.4f, 0), V(2.4f, 0));
        Assert.Equal(0, f.audioSourceBreathe.volume);
        Host.Touches();
    }

    /// <summary>
    /// Tieni leaves the finger down: it sends Began, a Moved at the midpoint and a Moved at b, with
    /// no Ended.
    /// </summary>
    static void Tieni(Vector3 a, Vector3 b)
    {
        Tocca(a, TouchPhase.Began);
        Tocca(Vector3.Lerp(a, b, 0.5f), TouchPhase.Moved);
        Tocca(b, TouchPhase.Moved);
    }

    /// <summary>
    /// Lancia works in screen space: b is 'su' world units above a, both converted through Schermo.
    /// 'secondi' is the wait between the midpoint and the release, so it sets how quick the flick
    /// is.
    /// </summary>
    static void Lancia(Vector3 da, float su, float secondi = 0.05f)
    {
        Vector2 a = Schermo(da), b = a + (Schermo(V(0, su)) - Schermo(Vector3.zero));
        Host.Touches(Host.Touch(a, TouchPhase.Began));
        Host.Frames(1);
        Host.Touches(Host.Touch(Vector2.Lerp(a, b, 0.5f), TouchPhase.Moved));
        Host.Seconds(secondi);
        Host.Touches(Host.Touch(b, TouchPhase.Ended));
        Host.Frames(1);
        Host.Touches();
    }

    /// <summary>
    /// The camera is switched to perspective. The dart sits at (0, -2, -6) with a unit box, and the
    /// aim limits span x -1.5 to 1.5 and y 0 to 5.
    /// </summary>
    [Fact]
    public void J47_AQuickUpwardFlickOnTheDartThrowsAndTheBullseyeApplauds()
    {
        Avvia();
        Camera.main.orthographic = false;
        var f = Crea<Freccette>("o");
        f.teleCamera = Camera.main;
        f.layerMask = 1;
        f.velocita = 0.5f;
        f.curvaY = AnimationCurve.Linear(0, 0, 1, 1);
        f.scia = Crea<TrailRenderer>("o", V(0, -2, -6), null, typeof(BoxCollider));
        f.freccetta = f.scia.gameObject;
        f.target = Punto(0, 0);
        f.ombra = Crea("o");
        f.sinistra = f.sotto = Punto(-1.5f, 0);
        f.destra = f.sopra = Punto(1.5f, 5);
        f.applausi = Clip("a");
        f.lancio = Clip("l");
        f.conficcato = Clip("c");
        Host.Frames(1);
        Vector3 d = f.freccetta.transform.position;
        // None of these may throw, so no clip plays: a downward flick, a slow upward one with a
        // 0.6 s wait, and a quick one starting 1 unit right of the dart, outside its unit box.
        Lancia(d, -3.1f);
        Lancia(d, 3.1f, 0.6f);
        Lancia(d + Vector3.right, 3.1f);
        Assert.Null(Canale().clip);

        // A quick 3.1-unit upward flick throws and the launch clip plays. Within 0.7 s the target
        // must sit near (0, 2.1) with the dart on it, and the hit and applause clips play on
        // channels 0 and 1.
        Lancia(d, 3.1f);
        Suona(f.lancio);
        Host.Seconds(0.7f);
        Vicino(V(0, 2.1f), f.target.position, 0.02f);
        Assert.Equal(f.target.position, f.freccetta.transform.position);
        Suona(f.conficcato);
        Suona(f.applausi, 1);
    }

    /// <summary>
    /// The ball is tagged Player. An untagged sphere must not score, and the same ball entering
    /// twice must score once, showing 1.
    /// </summary>
    [Fact]
    public void J48_TheBallInTheCupScoresOnceCupMovesAndAShakePushes()
    {
        Avvia();
        var g = Crea<GestoreCestinismo>("o", default, null, typeof(BoxCollider));
        g.bicchiere = g.transform;
        g.scritta = Crea<TextMesh>("o");
        g.suonoVittoria = Clip("v");
        g.posizioni = new[] { Punto(0, 0), Punto(2, 1) };
        g.posPallinaIniziale = Punto(0, -4);
        g.potenzaShake = 5;
        var palla = Crea<Rigidbody>("o", V(0, 0.2f), null, typeof(SphereCollider));
        Collider entra = palla.GetComponent<Collider>();
        palla.tag = "Player";
        g.pallina = palla.transform;
        Input.acceleration = V(0, -1);
        Host.Frames(1);

        g.SendMessage("OnTriggerEnter", Crea<SphereCollider>("o"));
        g.SendMessage("OnTriggerEnter", entra);
        g.SendMessage("OnTriggerEnter", entra);
        Assert.Equal("1", g.scritta.text);
        Suona(g.suonoVittoria, 1);
        // Half a second after scoring, the cup moves to the second position and the ball returns
        // to (0, -4), where the next entry scores again.
        Host.Seconds(0.5f);
        Assert.Equal(g.posizioni[1].position, g.bicchiere.position);
        Assert.Equal(g.posPallinaIniziale.position, palla.position);
        g.SendMessage("OnTriggerEnter", entra);
        Assert.Equal(2, g.buche);

        // A shake reading of (3, 0) must set the ball's speed to potenzaShake, 5.
        Input.acceleration = V(3, 0);
        Host.Frames(1);
        Assert.Equal(5, palla.velocity.magnitude, 3);
    }

    /// <summary>
    /// Ten frames pass before the crank is turned 10° clockwise about the pivot nine times, 90° in
    /// all.
    /// </summary>
    [Fact]
    public void J49_TheCrankTurnsTheGearsByTheirDampingAndClicks()
    {
        Avvia();
        var g = Crea<GestoreIngranaggi>("o");
        g.pernoManovella = Punto(0, 0);
        g.manovellaRigid = Crea<Rigidbody2D>("o", Vector3.up);
        g.manovella = g.manovellaRigid.transform;
        g.ingranaggi = new[] { Crea<Ingranaggi>("o").transform, Crea<Ingranaggi>("o").transform };
        g.damping = new[] { 1f, 0.5f };
        g.sogliaSuono = 45;
        g.suono = Clip("c");
        Host.Frames(10);
        for (int i = 1; i <= 9; i++)
        {
            g.manovella.RotateAround(Vector3.zero, Vector3.forward, -10);
            Host.Frames(1);
            // After four steps (-40°, under sogliaSuono 45) no click may have happened. At the
            // end, gear 0 (damping 1) reads -90° as 270 and gear 1 (damping 0.5) reads -45° as
            // 315. Exactly one click and one vibration of 5 are expected.
            if (i == 4) Assert.Empty(Vibration.requests);
        }
        Assert.Equal(270, g.ingranaggi[0].eulerAngles.z, 2);
        Assert.Equal(315, g.ingranaggi[1].eulerAngles.z, 2);
        Suona(g.suono);
        Assert.Equal(new long[] { 5 }, Vibration.requests);
    }

    /// <summary>
    /// Seed 1 fixes the random colour. Three petals sit at y 1 with zero gravity, above a floor
    /// collider at (0, -8).
    /// </summary>
    [Fact]
    public void J50_ATouchedPetalFallsAndTheFlowerRegrows()
    {
        Avvia();
        Random.InitState(1);
        var g = Crea<GestoreMargherita>("o");
        g.suono = Clip("s");
        g.colori = new[] { Color.red, Color.blue, Color.green };
        g.containerPetali = Crea("o", default, g.transform);
        g.petali = new GameObject[3];
        for (int i = 0; i < 3; i++)
        {
            var pm = Crea<PetaloMargherita>("o", V(i - 1, 1), g.containerPetali.transform, typeof(SpriteRenderer), typeof(BoxCollider2D), typeof(Rigidbody2D));
            pm.GetComponent<Rigidbody2D>().gravityScale = 0;
            pm.indice = i;
            pm.gestoreMargherita = g;
            pm.gravita = 2;
            g.petali[i] = pm.gameObject;
        }
        var fondo = Crea<BoxCollider2D>("o", V(0, -8));
        Host.Frames(1);
        Color prima = g.petali[0].GetComponent<SpriteRenderer>().color;

        // Each petal is tapped twice but must count once: three tears, one vibration of 7 each,
        // and the gravity scale set to the petals' gravita of 2.
        foreach (GameObject p in g.petali)
        {
            Tap(p.transform.position);
            Tap(p.transform.position);
            Assert.Equal(2, p.GetComponent<Rigidbody2D>().gravityScale);
        }
        Assert.Equal(3, g.strappati);
        Suona(g.suono);
        Assert.Equal(new long[] { 7, 7, 7 }, Vibration.requests);

        // Petals are dropped 9 units to y -8 onto the floor one at a time. The count stays 3 until
        // the last one lands, then resets to 0.
        foreach (GameObject p in g.petali)
        {
            p.transform.position += Vector3.down * 9;
            p.SendMessage("OnTriggerEnter2D", fondo);
            Host.Frames(1);
            Assert.Equal(p == g.petali[2] ? 0 : 3, g.strappati);
        }
        // Half a second later the flower must have regrown with a new colour, every petal back at
        // y 1 with gravity off.
        Host.Seconds(0.5f);
        Assert.NotEqual(prima, g.petali[0].GetComponent<SpriteRenderer>().color);
        Assert.All(g.petali, p => Assert.True(p.transform.position.y == 1 && p.GetComponent<Rigidbody2D>().gravityScale == 0));
    }

    /// <summary>
    /// The manager and peas are built inside the Scene/PISELLO prefab before CreaScena instantiates
    /// it, so the live manager is fetched again with FindObjectOfType.
    /// </summary>
    [Fact]
    public void J51_ClickedPeasPopThenAFreshPodDropsIn()
    {
        Transform scena = Host.Prefab("Scene/PISELLO").transform;
        var g = Crea<GestorePisello>("o", V(0, 1), scena);
        g.contatore = Crea<TextMesh>("o", default, scena);
        g.contatore.text = "0";
        Sprite alzato = Asset.Sprite("a"), premuto = Asset.Sprite("b");
        g.piselli = new Pisello[2];
        for (int i = 0; i < 2; i++)
        {
            var p = Crea<Pisello>("o", V(2 * i, 1), g.transform, typeof(SpriteRenderer), typeof(BoxCollider2D));
            p.GetComponent<SpriteRenderer>().sprite = p.spriteAlzato = alzato;
            p.spritePremuto = premuto;
            p.suono = Clip("p");
            p.gestorePisello = g;
            p.velocitaBullet = 0.2f;
            p.curvaAnimazione = AnimationCurve.Linear(0, 0, 1, 1);
            // Each bullet starts hidden at its pea and flies to a point 3 units above it.
            p.startPositionBullet = p.transform;
            p.traiettoriaBullet = Crea<Transform>("o", V(2 * i, 4), scena);
            p.piselloBullet = Crea<Transform>("o", V(2 * i, 1), scena);
            p.piselloBullet.gameObject.SetActive(false);
            g.piselli[i] = p;
        }
        Avvia().CreaScena("PISELLO");
        Host.Frames(1);
        g = Object.FindObjectOfType<GestorePisello>();
        var primo = g.piselli[0];
        // Hovering with the button up must not press. A press and release must show the pressed
        // sprite, play the pea's clip and record vibrations 10 then 7.
        Host.Mouse(Schermo(V(0, 1)), false);
        Host.Frames(2);
        Assert.False(primo.premuto);
        Host.Mouse(Schermo(V(0, 1)), true);
        Host.Frames(2);
        Host.Mouse(Schermo(V(0, 1)), false);
        Host.Frames(1);
        Assert.Same(premuto, primo.GetComponent<SpriteRenderer>().sprite);
        Suona(primo.suono);
        Assert.Equal(new long[] { 10, 7 }, Vibration.requests);
        // 0.25 s later the bullet must sit exactly at the end of its path.
        Host.Seconds(0.25f);
        Assert.Equal(primo.traiettoriaBullet.position, primo.piselloBullet.position);

        // A press on empty space at (1, 3) starts no pod. Pressing the second pea, the last one
        // unpressed, counts one pod.
        Host.Mouse(Schermo(V(1, 3)), true);
        Host.Frames(1);
        Assert.Equal(0, g.baccelli);
        Host.Mouse(Schermo(V(2, 1)), true);
        Host.Frames(1);
        Host.Mouse(Schermo(V(2, 1)), false);
        Assert.Equal(1, g.baccelli);
        // The pod drops below and comes back. It is between 0 and -15 at 0.45 s, and above 1 with
        // the counter at 1 by 0.7 s. By 1.1 s it has settled at y 1, with every pea unpressed,
        // showing the raised sprite and with its bullet hidden.
        Host.Seconds(0.45f);
        Assert.InRange(g.transform.position.y, -15, 0);
        Host.Seconds(0.25f);
        Assert.Equal("1", g.contatore.text);
        Assert.True(g.transform.position.y > 1);
        Host.Seconds(0.4f);
        Assert.Equal(1, g.transform.position.y, 3);
        Assert.Equal(0, g.premuti);
        Assert.All(g.piselli, p => Assert.True(!p.premuto && p.GetComponent<SpriteRenderer>().sprite == alzato && !p.piselloBullet.gameObject.activeSelf));
    }
}

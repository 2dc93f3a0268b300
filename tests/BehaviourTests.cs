/*
 * Checks the small per-object behaviours used by the toys. Each test creates them through Crea and
 * Host, sets their public fields and advances simulated time. It then compares positions, scales,
 * rotations, sprites or physics values with a formula worked out from those fields. Expected
 * values use Time.time for Muovi and MuoviVelocita and Time.unscaledTime for the others.
 */
using UnityEngine;
using Xunit;

public class BehaviourTests : Scena
{
    [Fact]
    public void J21_MoversOscillateTweenAndShake()
    {
        Avvia();
        Muovi mu = Crea<Muovi>("Muovi", V(1, 0));
        mu.velocita = V(2, 0);
        MuoviVelocita mv = Crea<MuoviVelocita>("MuoviVelocita", V(0, 1));
        mv.velocita = V(0, 2);
        mv.tempo = 0.5f;
        MuoviNuovo mn = Crea<MuoviNuovo>("MuoviNuovo");
        mn.vettoreMovimento = V(4, 0);
        mn.velocita = 0.5f;
        mn.curva = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)) { postWrapMode = WrapMode.PingPong };
        int cicli = 0;
        mn.callbackAnimazione.AddPersistentListener(() => cicli++);
        MuoviNuovo solo = Crea<MuoviNuovo>("MuoviNuovo", V(0, 3));
        solo.velocita = 1;
        solo.posizioneFinale = Host.Create("Fine").transform;
        solo.posizioneFinale.position = V(2, 3);
        solo.callbackAnimazione.AddListener(() => cicli += 100);
        solo.SendMessage("Reset");
        Shaker sh = Crea<Shaker>("Shaker", V(5, 5));
        sh.raggio = V(0.5f, 0.5f);
        RiflessoAcqua ra = Crea<RiflessoAcqua>("RiflessoAcqua");
        ra.posFinale = V(0, -2);
        ra.velocita = 1;

        Host.Seconds(1.5f);
        float t = Time.time;
        // Muovi swings around its start (1, 0) with amplitude 2, and MuoviVelocita swings around
        // (0, 1) with amplitude 1, matching velocita 2 times tempo 0.5.
        Vicino(new Vector3(1 + 2 * Mathf.Sin(t), 0, 0), mu.transform.position);
        Vicino(new Vector3(0, 1 + Mathf.Sin(t), 0), mv.transform.position);
        Vicino(V(4 * 0.5f * Time.unscaledTime, 0), mn.transform.position);
        Vicino(new Vector3(2 * solo.curva.Evaluate(Time.unscaledTime), 3, 0), solo.transform.position);
        Assert.InRange(sh.transform.position.x, 4.5f, 5.5f);
        Assert.NotEqual(V(5, 5), sh.transform.position);
        // RiflessoAcqua is already near (0, -1), half of posFinale, and stays there a second
        // later.
        Vicino(V(0, -1), ra.transform.position, 0.1f);

        Host.Seconds(1);
        // cicli counts one call each time mn's ping-pong curve reaches an end; solo's listener,
        // which would add 100, never shows in the count.
        Assert.Equal(1, cicli);
        // Past curve input 1 the ping-pong runs back: at time 2.5 the input 0.5 × 2.5 = 1.25 reads
        // 0.75, so x is 4 × (2 - 1.25) = 3.
        Vicino(new Vector3(4 * (2 - 0.5f * Time.unscaledTime), 0, 0), mn.transform.position);
        Vicino(V(0, -1), ra.transform.position, 0.1f);
        Host.Seconds(2);
        Assert.Equal(2, cicli);
    }

    [Fact]
    public void J22_TurnersSpinPulseAndFlipSprites()
    {
        Avvia();
        Rotazione ro = Crea<Rotazione>("Rotazione");
        ro.velocita = 90;
        Scala sc = Crea<Scala>("Scala");
        sc.transform.localScale = V(2, 2, 2);
        sc.scalaFinale = 1.5f;
        sc.velocita = 1;
        SpriteSheet ss = Host.Create("Sheet", null, typeof(SpriteRenderer)).AddComponent<SpriteSheet>();
        ss.sprites = new[] { Asset.Sprite("a"), Asset.Sprite("b"), Asset.Sprite("c") };
        ss.velocita = 0.5f;
        SpriteRenderer sr = ss.GetComponent<SpriteRenderer>();

        // SpriteSheet shows nothing before its first 0.5 s step, then advances one sprite per step
        // and wraps: 0.5 s gives b, 1.0 s gives c, and 1.5 s returns to a.
        Host.Seconds(0.4f);
        Assert.Null(sr.sprite);
        Host.Seconds(0.2f);
        Assert.Same(ss.sprites[1], sr.sprite);
        Host.Seconds(1);
        Assert.Same(ss.sprites[0], sr.sprite);
        // Rotazione at 90 degrees per second has turned 90 × 1.6 = 144 degrees.
        Assert.Equal(144, ro.transform.eulerAngles.z, 1);
        Vicino(V(2, 2, 2) * Mathf.Lerp(1, 1.5f, Mathf.Sin(Time.unscaledTime)), sc.transform.localScale);
        Host.Seconds(2);
        // Scala multiplies its start size by Lerp(1, 1.5, sin t), and Mathf.Lerp clamps its third
        // argument to 0 to 1. So while the sine is negative, the size is exactly the start size
        // (2, 2, 2).
        Vicino(V(2, 2, 2), sc.transform.localScale);
    }

    [Fact]
    public void J23_FollowersTrackTheirTargets()
    {
        Avvia();
        Transform bersaglio = Host.Create("Bersaglio").transform;
        Segui rigido = Crea<Segui>("Segui", V(1, 1));
        rigido.target = bersaglio;
        Segui morbido = Crea<Segui>("Segui", V(0, -1));
        morbido.target = bersaglio;
        morbido.velocitaFollow = 5;
        SeguiDistanza sd = Crea<SeguiDistanza>("SeguiDistanza");
        sd.figlio = Host.Create("Figlio").transform;
        sd.figlio.position = V(-4, 0);
        sd.velocita = 5;
        ShadowSprite ombra = Crea<ShadowSprite>("ShadowSprite");
        ombra.parent = bersaglio;
        ombra.offset = V(0.2f, -0.2f, 1);
        LookAt guarda = Crea<LookAt>("LookAt");
        guarda.target = bersaglio;
        guarda.asseLocalUp = Asse.y;
        guarda.invertiAsse = true;
        guarda.z = true;
        LookAt lontano = Crea<LookAt>("LookAt");
        lontano.target = bersaglio;
        lontano.asseLocalUp = Asse.x;
        MirrorScia specchio = Crea<MirrorScia>("MirrorScia");
        specchio.target = bersaglio;
        PufferBall palla = Crea<PufferBall>("PufferBall", default, null, typeof(LineRenderer));
        palla.linea = palla.GetComponent<LineRenderer>();
        palla.startPoint = palla.transform;
        palla.endPoint = bersaglio;
        Host.Frames(1);

        bersaglio.position = V(3, 4, 5);
        Host.Frames(1);
        // After the target moves to (3, 4, 5), the rigid follower sits at once at its (1, 1)
        // offset. The soft one with velocitaFollow 5 covers only a small part in one frame and
        // reaches (3, 3, 5) after 3 s.
        Assert.Equal(V(4, 5, 5), rigido.transform.position);
        Assert.InRange(morbido.transform.position.x, 0.1f, 0.5f);
        Vicino(V(3.2f, 3.8f, 6), ombra.transform.position);
        Vicino(V(0.6f, 0.8f), guarda.transform.up);
        // The up-axis LookAt ends with its up along (3, 4) made unit, (0.6, 0.8), and the x-axis
        // one points its right along (-3, -4, -5) made unit.
        Vicino(V(-3, -4, -5).normalized, lontano.transform.right);
        Assert.Equal(V(-3, 4, 5), specchio.transform.position);
        Assert.Equal(V(3, 4, 5), palla.linea.GetPosition(1));
        Assert.Equal(Vector3.zero, palla.linea.GetPosition(0));
        Host.Seconds(3);
        Vicino(V(3, 3, 5), morbido.transform.position, 0.01f);
        Vicino(Vector3.zero, sd.figlio.position, 0.01f);
    }

    [Fact]
    public void J24_PhysicsHelpersSetGravityCapSpeedAndBuildTheRing()
    {
        Avvia();
        Crea<GravitySetter>("GravitySetter").vettoreGravita = V(0, -3);
        Host.Frames(1);
        Assert.Equal(V(0, -3), Physics.gravity);
        Crea<AccelerometroGravita>("AccelerometroGravita").modificatoreGravita = 10;
        Input.acceleration = V(0.5f, -0.2f, 0.7f);
        Host.Frames(2);
        // The accelerometer's x and y times modificatoreGravita 10 give gravity (5, -2).
        Vicino(V(5, -2), Physics.gravity);

        LimitSpeed ls = Crea<LimitSpeed>("LimitSpeed", default, null, typeof(Rigidbody));
        ls.rigid = ls.GetComponent<Rigidbody>();
        ls.maxSpeed = 5;
        ls.rigid.velocity = V(30, 40);
        Host.Frames(1);
        // A velocity of (30, 40) has length 50, so capping at maxSpeed 5 scales it by 0.1 to (3,
        // 4); a slower velocity is left alone.
        Vicino(V(3, 4), ls.rigid.velocity);
        ls.rigid.velocity = V(1, 0);
        Host.Frames(1);
        Assert.Equal(V(1, 0), ls.rigid.velocity);

        CircleEdgeCollider2D cerchio = Crea<CircleEdgeCollider2D>("CircleEdgeCollider2D");
        cerchio.Radius = 2;
        cerchio.NumPoints = 8;
        Host.Frames(1);
        EdgeCollider2D bordo = cerchio.GetComponent<EdgeCollider2D>();
        // Eight segments give nine points, the last closing onto the first. They start at the top,
        // (0, 2), and step 45 degrees clockwise, so index 2 is (2, 0). A new Radius is applied on
        // the next frame, giving (0, -3) at index 4.
        Assert.Equal(9, bordo.pointCount);
        Assert.Equal(new Vector2(0, 2), bordo.points[0]);
        Vicino(new Vector2(2, 0), bordo.points[2]);
        Vicino(bordo.points[0], bordo.points[8]);
        cerchio.Radius = 3;
        Host.Frames(1);
        Vicino(new Vector2(0, -3), bordo.points[4]);
    }
}

using UnityEngine;
using Xunit;

public class BehaviourTests : Scena
{
    static T Crea<T>(Vector3 pos = default, params System.Type[] altri) where T : Component
    {
        GameObject go = Host.Create(typeof(T).Name, null, altri);
        go.transform.position = pos;
        return go.AddComponent<T>();
    }

    static void Vicino(Vector3 atteso, Vector3 reale, float tolleranza = 1e-3f) =>
        Assert.True(Vector3.Distance(atteso, reale) < tolleranza, $"expected {atteso}, got {reale}");

    [Fact]
    public void J21_MoversOscillateTweenAndShake()
    {
        Avvia();
        Muovi mu = Crea<Muovi>(new Vector3(1, 0, 0));
        mu.velocita = new Vector3(2, 0, 0);
        MuoviVelocita mv = Crea<MuoviVelocita>(new Vector3(0, 1, 0));
        mv.velocita = new Vector3(0, 2, 0);
        mv.tempo = 0.5f;
        MuoviNuovo mn = Crea<MuoviNuovo>();
        mn.vettoreMovimento = new Vector3(4, 0, 0);
        mn.velocita = 0.5f;
        mn.curva = new AnimationCurve(new Keyframe(0, 0, 1, 1), new Keyframe(1, 1, 1, 1)) { postWrapMode = WrapMode.PingPong };
        int cicli = 0;
        mn.callbackAnimazione.AddPersistentListener(() => cicli++);
        MuoviNuovo solo = Crea<MuoviNuovo>(new Vector3(0, 3, 0));
        solo.velocita = 1;
        solo.posizioneFinale = Host.Create("Fine").transform;
        solo.posizioneFinale.position = new Vector3(2, 3, 0);
        solo.callbackAnimazione.AddListener(() => cicli += 100);
        solo.SendMessage("Reset");
        Shaker sh = Crea<Shaker>(new Vector3(5, 5, 0));
        sh.raggio = new Vector3(0.5f, 0.5f, 0);
        RiflessoAcqua ra = Crea<RiflessoAcqua>();
        ra.posFinale = new Vector3(0, -2, 0);
        ra.velocita = 1;

        Host.Seconds(1.5f);
        float t = Time.time;
        Vicino(new Vector3(1 + 2 * Mathf.Sin(t), 0, 0), mu.transform.position);
        Vicino(new Vector3(0, 1 + Mathf.Sin(t), 0), mv.transform.position);
        Vicino(new Vector3(4 * 0.5f * Time.unscaledTime, 0, 0), mn.transform.position);
        Vicino(new Vector3(2 * solo.curva.Evaluate(Time.unscaledTime), 3, 0), solo.transform.position);
        Assert.InRange(sh.transform.position.x, 4.5f, 5.5f);
        Assert.NotEqual(new Vector3(5, 5, 0), sh.transform.position);
        Vicino(new Vector3(0, -1, 0), ra.transform.position, 0.1f);

        Host.Seconds(1);
        Assert.Equal(1, cicli);
        Vicino(new Vector3(4 * (2 - 0.5f * Time.unscaledTime), 0, 0), mn.transform.position);
        Vicino(new Vector3(0, -1, 0), ra.transform.position, 0.1f);
        Host.Seconds(2);
        Assert.Equal(2, cicli);
    }

    [Fact]
    public void J22_TurnersSpinPulseAndFlipSprites()
    {
        Avvia();
        Rotazione ro = Crea<Rotazione>();
        ro.velocita = 90;
        Scala sc = Crea<Scala>();
        sc.transform.localScale = new Vector3(2, 2, 2);
        sc.scalaFinale = 1.5f;
        sc.velocita = 1;
        SpriteSheet ss = Host.Create("Sheet", null, typeof(SpriteRenderer)).AddComponent<SpriteSheet>();
        ss.sprites = new[] { Asset.Sprite("a"), Asset.Sprite("b"), Asset.Sprite("c") };
        ss.velocita = 0.5f;
        SpriteRenderer sr = ss.GetComponent<SpriteRenderer>();

        Host.Seconds(0.4f);
        Assert.Null(sr.sprite);
        Host.Seconds(0.2f);
        Assert.Same(ss.sprites[1], sr.sprite);
        Host.Seconds(1);
        Assert.Same(ss.sprites[0], sr.sprite);
        Assert.Equal(144, ro.transform.eulerAngles.z, 1);
        Vicino(new Vector3(2, 2, 2) * Mathf.Lerp(1, 1.5f, Mathf.Sin(Time.unscaledTime)), sc.transform.localScale);
        Host.Seconds(2);
        Vicino(new Vector3(2, 2, 2), sc.transform.localScale);
    }

    [Fact]
    public void J23_FollowersTrackTheirTargets()
    {
        Avvia();
        Transform bersaglio = Host.Create("Bersaglio").transform;
        Segui rigido = Crea<Segui>(new Vector3(1, 1, 0));
        rigido.target = bersaglio;
        Segui morbido = Crea<Segui>(new Vector3(0, -1, 0));
        morbido.target = bersaglio;
        morbido.velocitaFollow = 5;
        SeguiDistanza sd = Crea<SeguiDistanza>(new Vector3(0, 0, 0));
        sd.figlio = Host.Create("Figlio").transform;
        sd.figlio.position = new Vector3(-4, 0, 0);
        sd.velocita = 5;
        ShadowSprite ombra = Crea<ShadowSprite>();
        ombra.parent = bersaglio;
        ombra.offset = new Vector3(0.2f, -0.2f, 1);
        LookAt guarda = Crea<LookAt>(new Vector3(0, 0, 0));
        guarda.target = bersaglio;
        guarda.asseLocalUp = Asse.y;
        guarda.invertiAsse = true;
        guarda.z = true;
        LookAt lontano = Crea<LookAt>(new Vector3(0, 0, 0));
        lontano.target = bersaglio;
        lontano.asseLocalUp = Asse.x;
        MirrorScia specchio = Crea<MirrorScia>();
        specchio.target = bersaglio;
        PufferBall palla = Crea<PufferBall>(default, typeof(LineRenderer));
        palla.linea = palla.GetComponent<LineRenderer>();
        palla.startPoint = palla.transform;
        palla.endPoint = bersaglio;
        Host.Frames(1);

        bersaglio.position = new Vector3(3, 4, 5);
        Host.Frames(1);
        Assert.Equal(new Vector3(4, 5, 5), rigido.transform.position);
        Assert.InRange(morbido.transform.position.x, 0.1f, 0.5f);
        Vicino(new Vector3(3.2f, 3.8f, 6), ombra.transform.position);
        Vicino(new Vector3(0.6f, 0.8f, 0), guarda.transform.up);
        Vicino(new Vector3(-3, -4, -5).normalized, lontano.transform.right);
        Assert.Equal(new Vector3(-3, 4, 5), specchio.transform.position);
        Assert.Equal(new Vector3(3, 4, 5), palla.linea.GetPosition(1));
        Assert.Equal(Vector3.zero, palla.linea.GetPosition(0));
        Host.Seconds(3);
        Vicino(new Vector3(3, 3, 5), morbido.transform.position, 0.01f);
        Vicino(Vector3.zero, sd.figlio.position, 0.01f);
    }

    [Fact]
    public void J24_PhysicsHelpersSetGravityCapSpeedAndBuildTheRing()
    {
        Avvia();
        Crea<GravitySetter>().vettoreGravita = new Vector3(0, -3, 0);
        Host.Frames(1);
        Assert.Equal(new Vector3(0, -3, 0), Physics.gravity);
        Crea<AccelerometroGravita>().modificatoreGravita = 10;
        Input.acceleration = new Vector3(0.5f, -0.2f, 0.7f);
        Host.Frames(2);
        Vicino(new Vector3(5, -2, 0), Physics.gravity);

        LimitSpeed ls = Crea<LimitSpeed>(default, typeof(Rigidbody));
        ls.rigid = ls.GetComponent<Rigidbody>();
        ls.maxSpeed = 5;
        ls.rigid.velocity = new Vector3(30, 40, 0);
        Host.Frames(1);
        Vicino(new Vector3(3, 4, 0), ls.rigid.velocity);
        ls.rigid.velocity = new Vector3(1, 0, 0);
        Host.Frames(1);
        Assert.Equal(new Vector3(1, 0, 0), ls.rigid.velocity);

        CircleEdgeCollider2D cerchio = Crea<CircleEdgeCollider2D>();
        cerchio.Radius = 2;
        cerchio.NumPoints = 8;
        Host.Frames(1);
        EdgeCollider2D bordo = cerchio.GetComponent<EdgeCollider2D>();
        Assert.Equal(9, bordo.pointCount);
        Assert.Equal(new Vector2(0, 2), bordo.points[0]);
        Vicino(new Vector2(2, 0), bordo.points[2]);
        Vicino(bordo.points[0], bordo.points[8]);
        cerchio.Radius = 3;
        Host.Frames(1);
        Vicino(new Vector2(0, -3), bordo.points[4]);
    }
}

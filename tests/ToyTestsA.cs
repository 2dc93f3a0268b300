/*
 * Tests toys that react to tilt, shake and touch: billiard balls, an accelerometer-driven
 * flipbook, an aquarium, and a balloon pump. Each test wires a toy's fields, runs a frame so the
 * toy reads them, then feeds Input.acceleration, touches or time. It checks positions, sprites,
 * channel clips and the vibration log. Channel 0 and channel 1 of the sound manager hold different
 * clips within one test.
 */
using System.Linq;
using UnityEngine;
using static UnityEngine.TouchPhase;
using Xunit;

public class ToyTestsA : Scena
{
    [Fact]
    public void J30_TiltPushesAndWakesEveryBallAShakeKicksThemAndVibrates()
    {
        Avvia();
        // The prefab gets a Rigidbody2D so that PalleBiliardo can spawn 3 moving balls from it.
        // Accelerometro is given two existing bodies instead.
        GameObject modello = Host.Prefab("Palla");
        modello.AddComponent<Rigidbody2D>();
        var biliardo = Host.Create<PalleBiliardo>("Biliardo");
        biliardo.numPalle = 3; biliardo.pallaPrefab = modello; biliardo.potenzaShake = 10; biliardo.potenzaInclinazione = 1;
        var acc = Host.Create<Accelerometro>("Accelerometro");
        acc.palle = new[] { Crea("A", V(1, 0), null, typeof(Rigidbody2D)), Crea("B", V(2, 0), null, typeof(Rigidbody2D)) }; acc.potenzaShake = 10; acc.potenzaInclinazione = 1;
        Host.Frames(1);
        Assert.Equal(3, biliardo.palle.Length);
        Rigidbody2D[] corpi = biliardo.palle.Concat(acc.palle).Select(p => p.GetComponent<Rigidbody2D>()).ToArray();

        // A tilt of 0.1 for 0.5 s must leave sleeping bodies asleep and still. A tilt of 0.5 on x
        // for 1 s must wake them all with x velocity near 0.5 and y exactly 0. Tilting must not
        // vibrate.
        foreach (Rigidbody2D c in corpi) c.Sleep();
        Input.acceleration = V(0.1f, 0.1f, -1);
        Host.Seconds(0.5f);
        Assert.All(corpi, c => Assert.True(c.IsSleeping() && c.velocity == Vector2.zero));
        Input.acceleration = V(0.5f, 0, -0.8f);
        Host.Seconds(1);
        Assert.All(corpi, c =>
        {
            Assert.False(c.IsSleeping());
            Assert.Equal(0.5f, c.velocity.x, 1);
            Assert.Equal(0, c.velocity.y);
        });
        Assert.Empty(Vibration.requests);

        foreach (Rigidbody2D c in corpi) c.velocity = Vector2.zero;
        // One frame of acceleration (3, 3) is a shake. With shake power 10, every body's speed
        // must be 9.8–10.2, and each of the two components logs one vibration of 3.
        Input.acceleration = V(3, 3);
        Host.Frames(1);
        Input.acceleration = Vector3.zero;
        Host.Frames(1);
        Assert.All(corpi, c => Assert.InRange(c.velocity.magnitude, 9.8f, 10.2f));
        Assert.Equal(new long[] { 3, 3 }, Vibration.requests);
    }

    [Fact]
    public void J31_TiltSetsTheSpeedATapCrossFadesToTheNextSpriteWrappingAround()
    {
        Avvia();
        var flip = Host.Create<AccelerometroValore>("Flipbook");
        flip.rotazioneScript = Host.Create<Rotazione>("Ruota");
        flip.velocitaLerp = 100; flip.startVelocity = 10; flip.velocitaTransizione = 10;
        Sprite[] fogli = { Asset.Sprite("a"), Asset.Sprite("b"), Asset.Sprite("c") };
        flip.listaSprite = fogli;
        flip.forward = Host.Create<SpriteRenderer>("Avanti");
        flip.backward = Host.Create<SpriteRenderer>("Dietro");
        Input.acceleration = V(0.5f, 0);
        Host.Frames(1);
        Assert.Equal(60, flip.rotazioneScript.velocita);

        // The first tap must put sprite 0 in front and sprite 1 behind. After the second tap and 2
        // s, index 1 is shown on the back renderer at alpha 0.9 or more, and the front one is
        // hidden.
        Tap(Vector3.zero);
        Assert.Equal((fogli[0], fogli[1]), (flip.forward.sprite, flip.backward.sprite));
        Tap(Vector3.zero);
        Host.Seconds(2);
        Assert.Equal(1, flip.indiceSprite);
        Assert.False(flip.forward.gameObject.activeSelf);
        Assert.InRange(flip.backward.color.a, 0.9f, 1);

        Tap(Vector3.zero);
        Assert.Equal((fogli[2], fogli[1]), (flip.forward.sprite, flip.backward.sprite));
        Host.Seconds(2);
        Assert.False(flip.backward.gameObject.activeSelf);
        // The fourth tap goes past the last sprite, so the back renderer must wrap to sprite 0.
        Tap(Vector3.zero);
        Assert.Equal((fogli[2], fogli[0]), (flip.forward.sprite, flip.backward.sprite));
    }

    [Fact]
    public void J32_FishWalkFleeATapOnTheGlassAndStopAtTheFood()
    {
        Avvia();
        var acquario = Host.Create<Acquario>("Acquario");
        GameObject cibo = Crea("Cibo", V(0, -4), null, typeof(ParticleSystem), typeof(BoxCollider));
        cibo.layer = 9;
        acquario.ciboTrans = cibo.transform;
        acquario.ciboScatola = Host.Create("Scatola", cibo.transform).transform;
        var vetro = Host.Create<BoxCollider>("Vetro");
        vetro.gameObject.layer = 8;
        vetro.transform.position = V(0, 1, -1);
        vetro.size = V(10, 6, 0.1f);
        acquario.layerMaskVetro = 1 << 8; acquario.layerMaskCibo = 1 << 9;
        acquario.acquarioOndoso = Host.Create<SkinnedMeshRenderer>("Onde");
        acquario.limiteDx = Crea<Transform>("Dx", V(4, 0));
        acquario.limiteSx = Crea<Transform>("Sx", V(-4, 0));
        GameObject a = Crea("A", V(1.5f, 1), null, typeof(SkinnedMeshRenderer)), b = Crea("B", V(2.5f, -3), null, typeof(SkinnedMeshRenderer));
        acquario.pesci = new[] { a, b };
        acquario.pesciSkin = acquario.pesci.Select(p => p.GetComponent<SkinnedMeshRenderer>()).ToArray();
        acquario.velocitaPesci = new[] { 4f, 4f };
        acquario.materiali = new[] { new Material((Shader)null) };
        acquario.suonoTap = Asset.Clip("tap", 0.3f);
        acquario.suonoCibo = Asset.Clip("cibo", 0.5f);
        Host.Frames(1);

        // The tap at (1, 1) hits the glass near A at (1.5, 1), so only A flees. The tap sound
        // plays, a vibration of 7 is logged, and A must reach the right limit x 4 within 1.3 s,
        // flipped.
        Tap(V(1, 1));
        Assert.Same(acquario.suonoTap, Canale().clip);
        Assert.Equal(7, Vibration.requests.Last());
        Assert.Equal(new[] { true, false }, acquario.isFleeing);
        Host.Seconds(1.3f);
        Assert.Equal(4, a.transform.position.x, 3);
        Assert.True(a.transform.localScale.x < 0);
        Assert.Equal(new[] { false, false }, acquario.isFleeing);
        Tap(V(4, 1));
        Host.Seconds(3.1f);
        Assert.False(acquario.isFleeing[0]);
        int vibrazioni = Vibration.requests.Count;
        Tocca(V(-4, 3), Began);
        // Finger 0 stays down while finger 1 begins, and this must add exactly one vibration.
        Host.Touches(Dito(V(-4, 3), Stationary), Dito(V(-3, 3), Began, 1));
        Host.Frames(1);
        Host.Touches();
        Assert.Equal(vibrazioni + 1, Vibration.requests.Count);

        float min = 0, max = 0;
        // Over 510 frames fish B must reach exactly −4 and 4 and never go past them. Starting min
        // and max at 0 works because B crosses both sides.
        for (int i = 0; i < 510; i++)
        {
            Host.Frames(1);
            min = Mathf.Min(min, b.transform.position.x);
            max = Mathf.Max(max, b.transform.position.x);
        }
        Assert.Equal((-4f, 4f), (min, max));

        float x = b.transform.position.x + 1;
        Tocca(cibo.transform.position, Began);
        Assert.True(cibo.GetComponent<ParticleSystem>().isPlaying);
        // Dragging the food one unit to the right of B for 20 frames must stop B facing it and
        // play the food sound on channel 1.
        for (int i = 0; i < 20; i++) Tocca(V(x, -4), Moved);
        float fermo = b.transform.position.x;
        Host.Seconds(0.5f);
        Assert.Equal(fermo, b.transform.position.x);
        Assert.True(b.transform.localScale.x < 0);
        Assert.Equal(x, cibo.transform.position.x, 3);
        Assert.Same(acquario.suonoCibo, Canale(1).clip);
        Tocca(V(x, -4), Ended);
        Host.Touches();
        Assert.False(cibo.GetComponent<ParticleSystem>().isPlaying);
    }

    [Fact]
    public void J33_HoldingThePumpInflatesPopsAt100AndReleasingDeflates()
    {
        Avvia();
        var gioco = Host.Create<Balloons>("Balloons");
        gioco.meshPompa = Host.Create<SkinnedMeshRenderer>("Leva");
        gioco.meshPalloncino = Host.Create<SkinnedMeshRenderer>("Palloncino");
        gioco.meshPalloncino.sharedMesh = new Mesh { blendShapeCount = 3 };
        gioco.meshPalloncino.sharedMaterial = new Material((Shader)null);
        gioco.particelle = Host.Create<ParticleSystem>("Particelle");
        gioco.colori = new[] { Color.red, Color.green, Color.blue };
        gioco.suonoPompa = Asset.Clip("pompa", 0.2f);
        gioco.suonoEsplosione = Asset.Clip("boom", 1);
        gioco.scrittaPunti = Host.Create<TextMesh>("Punti");
        var pompa = Crea<Touchable>("Pompa", V(0, -3), null, typeof(BoxCollider));
        pompa.layerMask = 1;
        pompa.onPress.AddPersistentListener(gioco.ToccaPompa);
        pompa.onRelease.AddPersistentListener(gioco.LasciaPompa);
        Host.Frames(1);
        Color primo = gioco.meshPalloncino.sharedMaterial.color;
        Assert.Contains(primo, gioco.colori);

        // Tieni presses the pump, keeps the finger Stationary and lets the given time pass.
        void Tieni(float secondi)
        {
            Tocca(pompa.transform.position, Began);
            Host.Touches(Dito(pompa.transform.position, Stationary));
            Host.Seconds(secondi);
        }
        // The inflation is the weight of blend shape numPalloncino on the balloon mesh, which has
        // 3 blend shapes.
        float Gonfio() => gioco.meshPalloncino.GetBlendShapeWeight(gioco.numPalloncino);
        // After 2 s of holding, the pump sound must play, one vibration of 4 is logged, the lever
        // shape must exceed 15, and the inflation must be 10–30.
        Tieni(2);
        Assert.Same(gioco.suonoPompa, Canale().clip);
        Assert.Equal(new long[] { 4 }, Vibration.requests);
        Assert.True(gioco.meshPompa.GetBlendShapeWeight(0) > 15);
        float gonfio = Gonfio();
        Assert.InRange(gonfio, 10, 30);
        Tocca(pompa.transform.position, Ended);
        Host.Touches();
        Host.Seconds(3);
        // 3 s after release the balloon must have lost at least 3 of its inflation but still be at
        // 1 or more.
        Assert.InRange(Gonfio(), 1, gonfio - 3);

        Tieni(4.5f);
        Assert.Equal("1", gioco.scrittaPunti.text);
        Assert.Same(gioco.suonoEsplosione, Canale(1).clip);
        Assert.True(gioco.particelle.isPlaying);
        Assert.Equal(primo, gioco.particelle.main.startColor.color);
        // The pop adds a second vibration of 4 and a final one of 15.
        Assert.Equal(new long[] { 4, 4, 15 }, Vibration.requests);
    }
}

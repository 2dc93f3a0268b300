using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using static UnityEngine.TouchPhase;
using Xunit;

public class SceneBehaviourTests : Scena
{
    /// <summary>
    /// Builds a drag target: a Rigidbody at (x, y, 0) with a BoxCollider, placed on the Default
    /// layer that the drag layer masks below select.
    /// </summary>
    static Rigidbody Corpo(float x, float y) => Crea<Rigidbody>("Corpo", V(x, y), null, typeof(BoxCollider));

    [Fact]
    public void J25_FastHitsSoundWithVolumeSpeedOverFiveSlowOnesAreSilent()
    {
        Avvia();
        AudioSource canale = Canale();
        AudioClip colpo = Asset.Clip("colpo", 0.1f);
        AudioClip[] suoni = { colpo };
        var pallina = Host.Create<Pallina>("Pallina");
        pallina.suono = colpo; pallina.sogliaRumore = 2;
        var canna = Host.Create<CannaBamboo>("Canna");
        canna.suono = colpo; canna.sogliaRumore = 2;
        // PallaGommosa gets a SkinnedMeshRenderer because after the first frame its material color
        // is expected to be one of colori.
        var gommosa = Host.Create("Gommosa", null, typeof(SkinnedMeshRenderer), typeof(PallaGommosa)).GetComponent<PallaGommosa>();
        gommosa.suoni = suoni; gommosa.sogliaRumore = 2; gommosa.colori = new[] { Color.red, Color.blue };
        var rumore = Host.Create<Rumore3D>("Rumore");
        rumore.suoni = suoni; rumore.sogliaRumore = 2;
        var muto = Host.Create<Rumore3D>("Muto");
        // Same setup as rumore but with noVibrazione set, so the table below expects it to sound
        // without vibrating.
        muto.suoni = suoni; muto.sogliaRumore = 2; muto.noVibrazione = true;
        var suono = Host.Create<SuonoOnCollision>("Suono");
        suono.suoni = suoni; suono.sogliaRumore = 2;
        // One frame runs before the color check, which expects the renderer color to have been
        // picked from colori by then.
        Host.Frames(1);
        Assert.Contains(gommosa.GetComponent<SkinnedMeshRenderer>().material.color, gommosa.colori);

        foreach (var (toy, vibra) in new (MonoBehaviour, bool)[] { (pallina, false), (canna, false), (gommosa, true), (rumore, true), (muto, false), (suono, true) })
        {
            // Pallina and CannaBamboo are sent 2D collisions along x, the rest 3D collisions along
            // y, so the relative speed magnitude equals v in both cases.
            bool piano = toy is Pallina || toy is CannaBamboo;
            void Colpo(float v) => toy.SendMessage(piano ? "OnCollisionEnter2D" : "OnCollisionEnter",
                piano ? new Collision2D { relativeVelocity = new Vector2(v, 0) } : (object)new Collision { relativeVelocity = V(0, v, 0) });
            // Stopping the channel and saving the vibration count make the checks below see only
            // this toy's hits.
            canale.Stop();
            int vibrazioni = Vibration.requests.Count;
            Colpo(1.5f);
            Assert.False(canale.isPlaying, toy.name);
            Assert.Equal(vibrazioni, Vibration.requests.Count);
            // A hit at speed 4 is above the threshold of 2, so here the sound and the optional
            // vibration are expected.
            Colpo(4);
            Assert.True(canale.isPlaying, toy.name);
            Assert.Same(colpo, canale.clip);
            Assert.Equal(0.8f, canale.volume, 4);
            Assert.Equal(vibrazioni + (vibra ? 1 : 0), Vibration.requests.Count);
        }
    }

    [Fact]
    public void J26_TriggersPassTheTagKeepFollowsThePointerShakeEndsAfterTheLast()
    {
        Avvia();
        var eventi = new List<string>();
        var trigger = Host.Create<TriggerCallback>("Trigger");
        trigger.callbackEnter.AddPersistentListener(t => eventi.Add("enter " + t));
        trigger.callbackStay.AddPersistentListener(t => eventi.Add("stay " + t));
        trigger.callbackExit.AddPersistentListener(t => eventi.Add("exit " + t));
        var altro = Host.Create<SphereCollider>("Altro");
        altro.tag = "Palla";
        // SendMessage calls each trigger handler with the collider, so the expected log holds the
        // tag "Palla" three times in call order.
        foreach (string m in new[] { "OnTriggerEnter", "OnTriggerStay", "OnTriggerExit" }) trigger.SendMessage(m, altro);
        Assert.Equal(new[] { "enter Palla", "stay Palla", "exit Palla" }, eventi);

        int tenuto = 0, scosse = 0, fine = 0;
        var keep = Crea<SimpleOnKeep>("Keep", V(2, 2), null, typeof(BoxCollider));
        // Mask 1 is bit 0 only, the Default layer that Crea's new object sits on.
        keep.layerMask = 1;
        keep.onKeep.AddPersistentListener(() => tenuto++);
        var shake = Host.Create<ShakeTrigger>("Shake");
        shake.callbackShake.AddPersistentListener(() => scosse++);
        shake.callbackFineShake.AddPersistentListener(() => fine++);
        Host.Frames(1);
        Tocca(V(2, 2), Began);
        Tocca(V(2.2f, 2), Moved);
        Tocca(V(2.2f, 2), Stationary);
        // Began, a small move to 2.2 and Stationary each count one keep, 3 in all.
        Assert.Equal(3, tenuto);
        Tocca(V(-1, 2), Moved);
        Host.Touches();
        Host.Mouse(Schermo(V(2, 2)), true);
        Host.Frames(2);
        Host.Mouse(Schermo(V(2, 2)), false);
        Host.Frames(2);
        // The off-target move plus the two mouse-down and two mouse-up frames must raise the count
        // to exactly 6.
        Assert.Equal(6, tenuto);

        // Each shake is one frame of acceleration with magnitude 3, followed by 0.6 s at rest. Two
        // shakes must give 2 shake calls and no end call yet. The end call must come within a
        // further 0.2 s, between 0.6 and 0.8 s after the last shake.
        foreach (Vector3 scossa in new[] { V(3, 0), V(0, -3, 0) })
        {
            Input.acceleration = scossa;
            Host.Frames(1);
            Input.acceleration = Vector3.zero;
            Host.Seconds(0.6f);
        }
        Assert.Equal((2, 0), (scosse, fine));
        Host.Seconds(0.2f);
        Assert.Equal((2, 1), (scosse, fine));
    }

    [Fact]
    public void J27_DragPicksFollowsThrowsCancelsSpringsPerFingerAndFollowsTheTouch()
    {
        Avvia();
        var drag = Host.Create<DragRigidbody3D>("Drag");
        drag.velocitaLerp = 0.5f; drag.potenzaThrow = 5; drag.maxThrowSpeed = 8;
        // Picking uses the Default layer (mask 1); cancelling uses layer 8 (1 << 8 = 256), the
        // layer given to annulla at (0, 3).
        drag.layerMask = 1; drag.layerMaskCancel = 1 << 8; drag.canCancel = true;
        Rigidbody corpo = Corpo(0, 0);
        GameObject annulla = Host.Create<BoxCollider>("Annulla").gameObject;
        annulla.layer = 8;
        annulla.transform.position = V(0, 3);
        Host.Frames(1);
        // A press on the body picks it and turns its gravity off for as long as it is held.
        Tocca(Vector3.zero, Began);
        Assert.False(corpo.useGravity);
        // Twenty frames held at (2, 0) with lerp factor 0.5 must bring the body within 0.01 of the
        // finger.
        for (int i = 0; i < 20; i++) Tocca(V(2, 0), Moved);
        Vicino(V(2, 0), corpo.position, 0.01f);
        // Releasing after a jump to (2, -3) throws downward, and the expected velocity (0, -8) has
        // the magnitude of maxThrowSpeed.
        Tocca(V(2, -3), Ended);
        Host.Touches();
        Assert.True(corpo.useGravity);
        Vicino(V(0, -8), corpo.velocity, 0.1f);

        Tocca(corpo.position, Began);
        for (int i = 0; i < 3; i++) Tocca(V(1.5f, 1.5f), Moved);
        Assert.False(corpo.useGravity);
        // Moving onto annulla at (0, 3) cancels the drag and gives back gravity. Later moves must
        // leave the body where it was let go, within 0.01 over three more frames.
        Tocca(V(0, 3), Moved);
        Assert.True(corpo.useGravity);
        Vector3 lasciato = corpo.position;
        Tocca(V(-2, -2), Moved);
        Host.Frames(3);
        Vicino(lasciato, corpo.position, 0.01f);
        Host.Touches();

        var multi = Host.Create<MultiDragRigidbody3D>("Multi");
        multi.layerMask = 1;
        Rigidbody a = Corpo(-2, -4), b = Corpo(2, -4), c = Corpo(0, -6);
        Host.Frames(1);
        // The springs are read after a frame. The next assertion expects exactly two of them, so
        // of three fingers only a and b get a spring, and c keeps drag 0.
        SpringJoint[] molle = multi.GetComponentsInChildren<SpringJoint>();
        Host.Touches(Dito(a.position, Began), Dito(b.position, Began, 1), Dito(c.position, Began, 2));
        Host.Frames(1);
        Assert.Equal(new[] { a, b }, molle.Select(m => m.connectedBody));
        Assert.Equal((1f, 1f, 0f), (a.drag, b.drag, c.drag));
        // Finger 0 moves to (-1, -3), and its spring object must follow to that point at z -0.5.
        Host.Touches(Dito(V(-1, -3), Moved), Dito(b.position, Stationary, 1));
        Host.Frames(1);
        Vicino(V(-1, -3, -0.5f), molle[0].transform.position, 0.01f);
        // Finger 0 is absent from this frame's touches, so its spring must drop a and put a's drag
        // back to 0, while finger 1 keeps b.
        Host.Touches(Dito(b.position, Stationary, 1));
        Host.Frames(1);
        Assert.Null(molle[0].connectedBody);
        Assert.Equal((0f, 1f), (a.drag, b.drag));
        Host.Touches();

        var trascina = Host.Create<TrascinaOggetto>("Trascina");
        trascina.oggetto = Host.Create("Oggetto").transform;
        // A vibration strength of 5.7 is expected to be recorded as the request 5.
        trascina.z = 2; trascina.vibrazione = 5.7f; trascina.audioclip = Asset.Clip("presa", 1);
        Vibration.requests.Clear();
        // The press must put the object under the finger at z 2 and play the grab clip on channel
        // 1.
        Tocca(V(1, 2), Began);
        Vicino(V(1, 2, 2), trascina.oggetto.position, 0.01f);
        Assert.Same(trascina.audioclip, Canale(1).clip);
        Tocca(V(-1, -2), Moved);
        Vicino(V(-1, -2, 2), trascina.oggetto.position, 0.01f);
        Assert.Equal(new long[] { 5 }, Vibration.requests);
    }

    [Fact]
    public void J28_BlurSamplesSitBetweenThePosesAndHideAfterTrailGoesOnTop()
    {
        Avvia();
        GameObject sprite = Host.Create("Sprite", null, typeof(SpriteRenderer), typeof(MotionBlurSprite), typeof(TrailRenderer), typeof(TrailScript));
        var sr = sprite.GetComponent<SpriteRenderer>();
        sr.sprite = Asset.Sprite("stella");
        sr.sortingOrder = 10;
        Host.Frames(1);
        Assert.Equal("Top", sprite.GetComponent<TrailRenderer>().sortingLayerName);
        // All other SpriteRenderers in the scene are the blur samples; sorting them by alpha fixes
        // their order for the checks.
        SpriteRenderer[] campioni = Object.FindObjectsOfType<SpriteRenderer>().Where(s => s != sr).OrderBy(s => s.color.a).ToArray();
        Assert.Equal(5, campioni.Length);

        // After the move from x 0 to x 5, sample i must have alpha i/5 + 0.01 and sit at x = 5 ×
        // alpha. For example, i = 2 gives alpha 0.41 at x 2.05. Sorting orders must run 9 to 5,
        // all below the sprite's 10.
        sprite.transform.position = V(5, 0);
        Host.Frames(1);
        // The alphas change during the frame, so the samples are sorted again before their index
        // is used.
        campioni = campioni.OrderBy(s => s.color.a).ToArray();
        Assert.Equal(new[] { 9, 8, 7, 6, 5 }, campioni.Select(s => s.sortingOrder));
        for (int i = 0; i < 5; i++)
        {
            Assert.True(campioni[i].enabled);
            Assert.Same(sr.sprite, campioni[i].sprite);
            Assert.Equal(i / 5f + 0.01f, campioni[i].color.a, 4);
            Vicino(V(5 * campioni[i].color.a, 0), campioni[i].transform.position, 0.01f);
        }
        // A frame with no movement must disable every sample.
        Host.Frames(1);
        Assert.All(campioni, s => Assert.False(s.enabled));
    }

    [Fact]
    public void J29_DragTurnsTheOrbitAxesAndTiltAimsTheGyroPivot()
    {
        Avvia();
        (Screen.width, Screen.height) = (1920, 1080);
        // The screen size is fixed before the drag so that screen-pixel deltas are the same on
        // every run. The scale of 8 × 8 keeps drags that start at the origin on the collider.
        GameObject orbita = Host.Create("Orbita", null, typeof(BoxCollider), typeof(Touchable), typeof(CameraOrbit));
        orbita.transform.localScale = V(8, 8, 1);
        var orbit = orbita.GetComponent<CameraOrbit>();
        orbit.asseX = Host.Create("AsseX").transform;
        orbit.asseY = Host.Create("AsseY", orbit.asseX).transform;
        orbit.velocitaRotazioneX = orbit.velocitaRotazioneY = 1000;
        var touchable = orbita.GetComponent<Touchable>();
        touchable.layerMask = 1;
        touchable.onDrag.AddPersistentListener(orbit.Gira);

        var perno = Host.Create("Perno").transform;
        var gyro = Host.Create<CameraGyroController>("Gyro");
        gyro.pernoCamera = perno;
        gyro.telecameraTrans = Host.Create("Telecamera", perno).transform;
        gyro.useOnlyAccelerometer = true;
        Input.acceleration = V(0.5f, -0.6f, -0.6f);
        Host.Frames(1);
        // A horizontal drag of 3 units must turn asseX about y by 1–10° and leave asseY at
        // identity.
        Trascina(Vector3.zero, V(3, 0));
        float giroX = orbit.asseX.eulerAngles.y;
        Assert.InRange(giroX, 1, 10);
        Assert.True(Quaternion.identity == orbit.asseY.localRotation);
        // A vertical drag must leave asseX's yaw unchanged and tilt asseY about x by 1–10°.
        Trascina(Vector3.zero, V(0, 2));
        Assert.Equal(giroX, orbit.asseX.eulerAngles.y, 3);
        Assert.InRange(orbit.asseY.localEulerAngles.x, 1, 10);

        // After 3 s the pivot must face within 0.5° of the acceleration with its x part dropped,
        // and the camera roll must be −45° to within 1.
        Host.Seconds(3);
        Assert.InRange(Vector3.Angle(V(0, -0.6f, -0.6f), perno.forward), 0, 0.5f);
        Assert.Equal(-45, Mathf.DeltaAngle(0, gyro.telecameraTrans.localEulerAngles.z), 1);
    }

    [Fact]
    public void J29_GyroModeTurnsThePivotOnlyOnceTheCompassHoldsStill()
    {
        Avvia();
        var perno = Host.Create("Perno").transform;
        var gyro = Host.Create<CameraGyroController>("Gyro");
        gyro.pernoCamera = perno;
        gyro.telecameraTrans = Host.Create("Telecamera", perno).transform;
        Input.compass.magneticHeading = 90;
        Host.Frames(1);
        // The rotation rate is set before the wait, so the 5° drop from 180 to 175 over the 10
        // frames after calibration comes from the gyro rate.
        Input.gyro.rotationRateUnbiased = V(0, 0.5f);
        Host.Seconds(1);
        Input.compass.magneticHeading = 180;
        int attesa = 0;
        for (; attesa < 200 && !Debug.messages.Contains("Bussola calibrata!"); attesa++)
        {
            Assert.Equal(Quaternion.identity, perno.rotation);
            Host.Frames(1);
        }
        Assert.InRange(attesa, 88, 93);
        Assert.Equal(180, perno.eulerAngles.y, 2);
        Host.Frames(10);
        Assert.Equal(175, perno.eulerAngles.y, 2);
    }
}

/*
 * Tests Touchable's gesture events, TouchVisualizer markers, the Test button's vibration on enter,
 * NonDrawingImage, and the GarvedexFramework helpers. Bersaglio hooks every Touchable event to
 * append its name to log, and it stores the last swipe vector in swipe. The tests then compare log
 * against the exact expected order. xUnit makes a new instance for each test, so log starts empty
 * for each one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class TouchTests : Scena
{
    readonly List<string> log = new List<string>();
    Vector3 swipe;

    /// <summary>
    /// Builds a 3 × 3 box target at pos that hits on every layer and follows finger dito. A frame
    /// runs before it is returned, so it is set up before the first touch.
    /// </summary>
    Touchable Bersaglio(Vector3 pos, int dito = 0)
    {
        Touchable t = Host.Create("Bersaglio", null, typeof(BoxCollider)).AddComponent<Touchable>();
        t.transform.position = pos;
        t.transform.localScale = new Vector3(3, 3, 1);
        t.layerMask = Physics.AllLayers;
        t.indiceTocco = dito;
        t.onPress.AddPersistentListener(_ => log.Add("press"));
        t.onKeep.AddPersistentListener(_ => log.Add("keep"));
        t.onRelease.AddPersistentListener(_ => log.Add("release"));
        t.onBeginDrag.AddPersistentListener(_ => log.Add("begindrag"));
        t.onDrag.AddPersistentListener(_ => log.Add("drag"));
        t.onEnter.AddPersistentListener(_ => log.Add("enter"));
        t.onFirstEnter.AddPersistentListener(_ => log.Add("firstenter"));
        t.onExit.AddPersistentListener(_ => log.Add("exit"));
        t.onTap.AddPersistentListener(_ => log.Add("tap"));
        t.onDoubleTap.AddPersistentListener(_ => log.Add("doubletap"));
        t.onSwipe.AddPersistentListener(d => { log.Add("swipe"); swipe = d; });
        Host.Frames(1);
        return t;
    }

    [Fact]
    public void J14_TouchableTurnsFingerAndMouseIntoGestures()
    {
        Avvia();
        Touchable t = Bersaglio(Vector3.zero);
        Tap(Vector3.zero);
        Assert.Equal(new[] { "firstenter", "enter", "press", "tap", "release" }, log);
        log.Clear();
        // A second tap 0.05 away must fire no enter events and must add doubletap after tap.
        Tap(new Vector3(0.05f, 0, 0));
        Assert.Equal(new[] { "press", "tap", "doubletap", "release" }, log);

        log.Clear();
        // The next gesture starts 30 frames later. From Stationary onward each frame adds a keep.
        // The first Moved adds begindrag, and the second adds drag.
        Host.Frames(30);
        Tocca(Vector3.zero, TouchPhase.Began);
        Tocca(Vector3.zero, TouchPhase.Stationary);
        Assert.Equal(Vector3.zero, t.tocco.deltaWorld);
        Tocca(new Vector3(0.5f, 0, 0), TouchPhase.Moved);
        Tocca(new Vector3(1, 0, 0), TouchPhase.Moved);
        Assert.Equal(new[] { "firstenter", "enter", "press", "keep", "keep", "begindrag", "keep", "drag" }, log);
        // After the second 0.5-unit move, both the last delta and distanzaPercorsa must equal 0.5
        // / 5.625, about 0.0889.
        Assert.Equal(0.5f / 5.625f, t.tocco.delta.x, 4);
        Assert.Equal(0.5f / 5.625f, t.tocco.distanzaPercorsa, 4);
        // x 4 is past the box's half-width of 1.5, so exit fires. Ending there must release
        // without a tap.
        Tocca(new Vector3(4, 0, 0), TouchPhase.Moved);
        Assert.Contains("exit", log);
        Tocca(new Vector3(4, 0, 0), TouchPhase.Ended);
        Assert.DoesNotContain("tap", log);
        Assert.Equal("release", log[^1]);

        log.Clear();
        Host.Touches();
        Host.Frames(30);
        // A vertical drag from y −1 to 1 must swipe with y above 1.5 and almost no x, and it must
        // not tap.
        Trascina(new Vector3(0, -1, 0), new Vector3(0, 1, 0));
        Assert.Contains("swipe", log);
        Assert.DoesNotContain("tap", log);
        Assert.True(swipe.y > 1.5f && Mathf.Abs(swipe.x) < 0.01f);

        log.Clear();
        Host.Frames(30);
        // A touch on finger 1 is ignored because the target listens to finger 0.
        Host.Touches(Host.Touch(Schermo(Vector3.zero), TouchPhase.Began, 1));
        Host.Frames(1);
        Assert.Empty(log);

        log.Clear();
        Host.Touches();
        Host.Frames(30);
        Host.Mouse(Schermo(Vector3.zero), true);
        Host.Frames(1);
        Host.Mouse(Schermo(Vector3.zero), false);
        Host.Frames(2);
        Assert.Equal(new[] { "firstenter", "enter", "press", "keep", "tap", "release" }, log);

        log.Clear();
        Host.Frames(30);
        // With pointer 0 marked over UI, a tap must produce only release.
        EventSystem.current.pointersOverUI.Add(0);
        Tap(Vector3.zero);
        Assert.Equal(new[] { "release" }, log);

        log.Clear();
        // In Screen mode a tap at (5, 5), outside the box, must still press, tap and release, with
        // no enter events.
        t.tipoInput = Touchable.TipoInput.Screen;
        Host.Frames(30);
        Tap(new Vector3(5, 5, 0));
        Assert.Equal(new[] { "press", "tap", "release" }, log);
    }

    [Fact]
    public void J18_OneMarkerPerTouchInFrontOfTheCamera()
    {
        Avvia();
        GameObject marker = Host.Create("Marker", null, typeof(SpriteRenderer));
        Host.Create<TouchVisualizer>("Visualizer").prefabTocco = marker;
        Host.Frames(1);
        Assert.False(marker.activeSelf);
        // Fingers 0 and 3 must give two visible markers, one at (−1, −2, −9.6). The inactive
        // prefab is not among the objects found.
        Host.Touches(Host.Touch(Schermo(new Vector3(1, 2, 0)), TouchPhase.Began, 0), Host.Touch(Schermo(new Vector3(-1, -2, 0)), TouchPhase.Moved, 3));
        Host.Frames(1);
        SpriteRenderer[] visibili = Object.FindObjectsOfType<SpriteRenderer>();
        Assert.Equal(2, visibili.Length);
        Assert.Contains(visibili, r => Vector3.Distance(r.transform.position, new Vector3(-1, -2, -9.6f)) < 1e-3f);

        Host.Touches();
        Host.Mouse(Schermo(new Vector3(2, 0, 0)), true);
        Host.Frames(1);
        Assert.True(Object.FindObjectsOfType<SpriteRenderer>().Single().transform.position == new Vector3(2, 0, -9.6f));
        Host.Mouse(Vector3.zero, false);
        Host.Frames(1);
        Assert.Empty(Object.FindObjectsOfType<SpriteRenderer>());
    }

    [Fact]
    public void J19_TestVibratesOnEnterUnlessPressedOnItAndNonDrawingImageIsEmpty()
    {
        Avvia();
        Test test = Host.Create("Bottone", null, typeof(RectTransform), typeof(Test)).GetComponent<Test>();
        var dati = new PointerEventData(EventSystem.current);
        test.OnPointerEnter(dati);
        Assert.Single(Vibration.requests);
        test.OnPointerDown(dati);
        test.OnPointerExit(dati);
        test.OnPointerDown(dati);
        test.OnPointerEnter(dati);
        Assert.Single(Vibration.requests);
        test.OnPointerExit(dati);
        test.OnPointerEnter(dati);
        Assert.Equal(2, Vibration.requests.Count);

        // After a color change and one frame, the image must have no vertices and exactly one
        // rebuild.
        var immagine = Host.Create("Area", null, typeof(RectTransform), typeof(NonDrawingImage)).GetComponent<NonDrawingImage>();
        immagine.color = Color.red;
        Host.Frames(1);
        Assert.Equal(0, immagine.vertexCount);
        Assert.Equal(1, immagine.rebuildCount);
    }

    [Fact]
    public void J20_GarvedexHelpers()
    {
        Assert.Equal(Vector3.zero, GarvedexFramework.Centroide(new Vector3[0]));
        Assert.Contains(Debug.messages, m => m.StartsWith("Error: "));
        Assert.Equal(new Vector3(1, 2, 0), GarvedexFramework.Centroide(new[] { new Vector3(0, 0, 0), new Vector3(2, 4, 0) }));

        bool[] a = { true, false }, b = { true };
        Assert.False(GarvedexFramework.ComparaArray(a, b));
        // CopiaArray must replace the one-element b with a new two-element copy. IsArrayTrue must
        // then be false until every element is true.
        GarvedexFramework.CopiaArray(a, ref b);
        Assert.True(GarvedexFramework.ComparaArray(a, b));
        Assert.NotSame(a, b);
        Assert.False(GarvedexFramework.IsArrayTrue(b));
        b[1] = true;
        Assert.True(GarvedexFramework.IsArrayTrue(b));
        Assert.False(GarvedexFramework.ComparaArray(a, b));
        Collider c = Host.Create<BoxCollider>("C");
        Collider[] da = { c, null }, a2 = new Collider[0];
        GarvedexFramework.CopiaArray(da, ref a2);
        Assert.Equal(da, a2);

        Assert.Equal(5, GarvedexFramework.Distanza2D(new Vector3(0, 0, 5), new Vector3(3, 4, -2)));
        Assert.Equal(5, GarvedexFramework.Distanza2D(new Vector3(0, 9, 0), new Vector3(3, -1, 4), Asse.y));
        Assert.Equal(new Vector3(0, 2, 3), new Vector3(1, 2, 3).AzzeraAsse(Asse.x));
        Assert.Equal(250, GarvedexFramework.Map(15, 0, 10, 100, 200));

        // Punch must reach a scale of 1.5 after 0.1 s and return to 1 after a further 0.2 s.
        c.transform.Punch(1.5f, 1, 0.1f, 0.2f);
        Host.Seconds(0.1f);
        Assert.Equal(Vector3.one * 1.5f, c.transform.localScale);
        Host.Seconds(0.2f);
        Assert.Equal(Vector3.one, c.transform.localScale);
    }
}

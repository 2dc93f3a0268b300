/*
 * Tests the Controller-level behaviour of the app. Each Avvia call starts the app again, and
 * PlayerPrefs written in a test carry into the next Avvia; this is how launch counting, saved
 * toggles, the rating prompt and pack purchases are checked. Toys are opened with CreaScena and
 * closed with Escape through Host, and J79 runs Program.Main and reads its console output.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using Xunit;

public class AppTests : Scena
{
    [Fact]
    public void J01_LaunchCountsRestoresSettingsAndOffersRatingOnce()
    {
        Controller c = Avvia();
        Assert.Equal(1, PlayerPrefs.GetInt("accensioni"));
        Assert.Equal(Color.white, c.spriteVolume.color);
        Assert.Equal(1, AudioListener.volume);
        Assert.False(c.ratePrompt.activeSelf);

        PlayerPrefs.SetInt("accensioni", 15);
        PlayerPrefsX.SetBool("volume", false);
        PlayerPrefsX.SetBool("vibrazione", true);
        PlayerPrefs.SetInt("pack1", 1);
        c = Avvia();
        // The stored count 15 becomes 16 on this launch, and the saved volume-off and vibration-on
        // settings reach the listener and the icons. The rating prompt opens now, while the next
        // launch leaves it closed.
        Assert.Equal(16, PlayerPrefs.GetInt("accensioni"));
        Assert.False(c.volume);
        Assert.Equal(Color.black, c.spriteVolume.color);
        Assert.Equal(Color.white, c.spriteVibrazione.color);
        Assert.Equal(0, AudioListener.volume);
        Assert.True(c.ratePrompt.activeSelf);
        Assert.True(c.overlayPack[0].activeSelf);
        // With pack1 saved as 1, the pack overlay is shown at start and hidden within 0.6 s.
        Host.Seconds(0.6f);
        Assert.False(c.overlayPack[0].activeSelf);

        Assert.False(Avvia().ratePrompt.activeSelf);
    }

    [Fact]
    public void J02_OpenToyAndGoBack()
    {
        MainScene.BubbleWrap();
        Controller c = Avvia();
        c.CreaScena("BUBBLEWRAP");
        Host.Frames(1);
        Assert.False(c.menu.activeSelf);
        Assert.True(c.opzioni.activeSelf);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<GestoreBubbleWrap>());
        Assert.Equal("BUBBLEWRAP", Analytics.events.Single().name);

        Physics.gravity = Vector3.zero;
        Physics2D.gravity = Vector2.zero;
        Host.Key(KeyCode.Escape);
        Host.Frames(1);
        Assert.Null(UnityEngine.Object.FindObjectOfType<GestoreBubbleWrap>());
        Assert.True(c.menu.activeSelf);
        Assert.False(c.opzioni.activeSelf);
        // Leaving a toy with Escape destroys it, brings the menu back and resets gravity to (0,
        // -9.81) in both physics engines, even after it was set to zero.
        Assert.Equal(new Vector3(0, -9.81f, 0), Physics.gravity);
        Assert.Equal(new Vector2(0, -9.81f), Physics2D.gravity);

        c.AttivaCompraPack(1);
        c.suggestionObj.SetActive(true);
        Host.Key(KeyCode.Escape);
        Host.Frames(1);
        Assert.False(c.compraPack[0].activeSelf);
        Assert.False(c.suggestionObj.activeSelf);
    }

    [Fact]
    public void J03_TogglesFlipRecolourSaveAndGateVibration()
    {
        Controller c = Avvia();
        c.ToggleVolume();
        Assert.Equal(0, AudioListener.volume);
        Assert.Equal(Color.black, c.spriteVolume.color);
        Assert.False(PlayerPrefsX.GetBool("volume"));
        c.ToggleVibrazione();
        c.Vibra(10);
        Assert.Equal(Color.black, c.spriteVibrazione.color);
        // While vibration is off, Vibra records no request.
        Assert.Empty(Vibration.requests);

        c.ToggleVolume();
        c.ToggleVibrazione();
        c.Vibra(10);
        Assert.Equal(1, AudioListener.volume);
        Assert.Equal(Color.white, c.spriteVolume.color);
        Assert.True(PlayerPrefsX.GetBool("vibrazione"));
        Assert.Equal(new long[] { 10 }, Vibration.requests);
    }

    [Fact]
    public void J04_RatingSavesTheAnswerAndThePromptStaysClosed()
    {
        Controller c = Avvia();
        c.Valuta();
        Assert.StartsWith("market://details?id=", Application.openedUrls.Single());
        Assert.Equal(1, PlayerPrefs.GetInt("rated"));
        c.NonValutare();
        Assert.Equal(2, PlayerPrefs.GetInt("rated"));

        PlayerPrefs.SetInt("accensioni", 30);
        // With an answer saved under rated, even the launch after count 30 leaves the prompt
        // closed.
        Assert.False(Avvia().ratePrompt.activeSelf);
    }

    [Fact]
    public void J05_OnlyThePurchaseCallbackUnlocksThePack()
    {
        Controller c = Avvia();
        Host.Seconds(0.6f);
        Assert.True(c.overlayPack[0].activeSelf);
        c.AttivaCompraPack(1);
        Assert.True(c.compraPack[0].activeSelf);
        // Opening the buy panel unlocks nothing, and the purchase callback for pack 2 leaves pack
        // 1 locked and unsaved.
        c.CompraPack(2);
        Assert.False(c.pack1);
        Assert.False(PlayerPrefs.HasKey("pack1"));

        c.CompraPack(1);
        Assert.True(c.pack1);
        Assert.False(c.compraPack[0].activeSelf);
        Assert.False(c.overlayPack[0].activeSelf);
        Assert.Equal(1, PlayerPrefs.GetInt("pack1"));
        Assert.Equal("quietPack", Analytics.transactions.Single().productId);

        c = Avvia();
        Host.Seconds(0.6f);
        Assert.True(c.pack1);
        Assert.False(c.overlayPack[0].activeSelf);
    }

    [Fact]
    public void J06_PlaySetsTheChannelAndWaitForCompleteDropsABusyCall()
    {
        Avvia();
        GestoreSuoni suoni = Singleton<GestoreSuoni>.Instance;
        AudioClip lungo = Asset.Clip("lungo", 2), corto = Asset.Clip("corto", 0.5f);
        suoni.Play(lungo, 1.5f, 0.1f, 0.7f, 1);
        AudioSource canale = suoni.canali[1];
        Assert.Same(lungo, canale.clip);
        Assert.Equal(0.7f, canale.volume);
        // Pitch lands within 1.4 to 1.6, that is 1.5 give or take 0.1.
        Assert.InRange(canale.pitch, 1.4f, 1.6f);
        Assert.True(canale.isPlaying);

        // With the last argument true, a call on a channel still playing the 2-second clip is
        // dropped; once that clip has ended, the same call goes through.
        suoni.Play(corto, 1, 0, 1, 1, true);
        Assert.Same(lungo, canale.clip);
        Host.Seconds(2);
        suoni.Play(corto, 1, 0, 1, 1, true);
        Assert.Same(corto, canale.clip);
    }

    [Fact]
    public void J80_ExitEndsTheAppAndNoFrameRunsAfterIt()
    {
        MainScene.BubbleWrap();
        Controller c = Avvia();
        c.CreaScena("BUBBLEWRAP");
        Host.Frames(1);
        BollaImballaggio[] bolle = UnityEngine.Object.FindObjectOfType<GestoreBubbleWrap>().bolleImballaggio;
        Tap(bolle[0].transform.position);
        Assert.True(bolle[0].scoppiata);
        // The frame count taken here shows that no frame runs after Esci; the later touch on the
        // second bubble is never handled.
        int frame = Time.frameCount;

        c.Esci();
        Host.Touches(Dito(bolle[1].transform.position, TouchPhase.Began));
        Host.Seconds(1);
        Assert.False(bolle[1].scoppiata);
        Assert.Equal(frame, Time.frameCount);
    }

    [Fact]
    public void J79_StartRunsTheAppAndAToy()
    {
        TextWriter standard = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try { Assert.Equal(0, Program.Main()); }
        finally { Console.SetOut(standard); }
        Assert.Contains("Popped 3 bubbles, counter reads 3", output.ToString());
        Assert.Contains("toy closed True, menu shown True", output.ToString());
    }
}

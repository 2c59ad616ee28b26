/*
 * Drives the whole scene through Game.Command and checks what it prints and where objects end up.
 * xUnit builds a fresh GameTests for each test, and its constructor sends Console output to a
 * StringWriter and then calls Game.Load, so each test starts from a newly loaded scene with reset
 * Naninovel services. Play clears that buffer, runs its commands in order and returns only their
 * output, while At and Sprite read world positions and sprite names from active objects. Timings
 * are wait commands in seconds, run as 1/60 s frames, and a round's outcome is fixed by seeding
 * UnityEngine.Random just before the pick. The console, the scene and the random state are static
 * and shared, so the assembly turns off parallel test runs.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Naninovel;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Plays the example's scene through its typed commands, as a player would.
/// </summary>
public class GameTests
{
    // Seeds for Unity's Random whose first Random.Range(0, 10) is a win (2), a loss (9), and a
    // draw (8) followed by a loss (9).
    const int Win = 1, Lose = 8, DrawThenLose = 4;

    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        Console.SetOut(output);
        Game.Load();
    }

    string Play(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (var command in commands)
        {
            Game.Command(command);
        }
        return output.ToString();
    }

    /// <summary>
    /// Throws NullReferenceException when the object is inactive or absent, because GameObject.Find
    /// skips inactive objects; tests check those cases with Assert.Null(GameObject.Find(...))
    /// instead.
    /// </summary>
    static Vector3 At(string name) => GameObject.Find(name).transform.position;

    static string Sprite(string name) => GameObject.Find(name).GetComponent<SpriteRenderer>().sprite.name;

    [Fact]
    public void TheSceneStartsThePrologueWithItsSettings()
    {
        // Reads the buffer directly: the prologue line comes from Load's first frame, before any
        // Play has cleared the buffer.
        Assert.Contains("Naninovel: script MainScript from label Prologue", output.ToString());
        Assert.Equal(PlayerSkipMode.Everything, Engine.GetService<IScriptPlayer>().SkipMode);
        Assert.Equal(0.9f, Engine.GetService<ITextPrinterManager>().BaseRevealSpeed);
    }

    [Fact]
    public void StartSlidesTheRoundInAndIgnoresAPickUntilTheCardIsThere()
    {
        // A pick made at once after start prints no pick line.
        Assert.DoesNotContain("システム17", Play("start", "click guu"));
        Assert.Null(GameObject.Find("Tips"));

        // 0.55 s is 33 frames, enough for the slide-in: the letter boxes move from ±5.7 to ±4.4
        // and the card copy from x 9 to 3.7.
        Play("wait 0.55");
        Assert.Equal(4.4, At("LetterBox1(Clone)").y, 2);
        Assert.Equal(-4.4, At("LetterBox2(Clone)").y, 2);
        Assert.Equal((-2.5, -6.0), ((double)At("Heroine").x, (double)At("Heroine").y));
        Assert.NotNull(GameObject.Find("cl1"));
        Assert.Equal((3.7, 2.5), (Math.Round(At("Card(Clone)").x, 2), Math.Round(At("Card(Clone)").y, 2)));
        Assert.Contains("システム17", Play("click guu"));
    }

    [Fact]
    public void HoveringACardGrowsItWithTheSwitchSound()
    {
        Play("start", "wait 0.55");
        Assert.Contains("sfx 魔王魂 効果音 スイッチ01 at volume 1", Play("enter choki"));
        // Hovering grows the hand from its 0.3 scale to 0.35, and leaving brings it back.
        Assert.Equal(0.35f, GameObject.Find("choki").transform.localScale.x);
        Play("exit choki");
        Assert.Equal(0.3f, GameObject.Find("choki").transform.localScale.x);
    }

    [Fact]
    public void AWinLowersTheHeroinesCountAndPlaysWinScript()
    {
        Play("start", "wait 0.55");
        // Seeded after the slide-in and before the pick, so the heroine's first Random.Range gives
        // the seed's known value.
        UnityEngine.Random.InitState(Win);
        var picked = Play("click guu", "click paa");
        // Two pieces means the pick line appeared once: the second click adds nothing once a hand
        // is picked.
        Assert.Equal(2, picked.Split("システム17").Length);

        Assert.Contains("sfx 魔王魂 効果音 点火03", Play("wait 0.55"));
        Assert.Equal(("guu", "choki"), (Sprite("PlayerCard(Clone)"), Sprite("TargetCard(Clone)")));
        Play("wait 0.5");
        // After another 0.5 s, the player card has moved from -7.25 to -3 and the target card from
        // 7.25 to 3.
        Assert.Equal((-3.0, 3.0), (Math.Round(At("PlayerCard(Clone)").x, 2), Math.Round(At("TargetCard(Clone)").x, 2)));

        var settled = Play("wait 0.5");
        // The count is set one 0.5 s step later, but the win script comes only after a further 1.5
        // s.
        Assert.Contains("Naninovel: variable G_WinCount = 6", settled);
        Assert.DoesNotContain("WinScript", settled);

        Assert.Contains("Naninovel: script WinScript from label 6", Play("wait 1.5"));
        Assert.Null(GameObject.Find("Heroine"));
        Play("wait 0.55");
        // After the script, the letter boxes are back at ±5.7 and the target card at 7.25, where
        // they were before the round.
        Assert.Equal(5.7, At("LetterBox1(Clone)").y, 2);
        Assert.Equal(7.25, At("TargetCard(Clone)").x, 2);
    }

    [Fact]
    public void ALossLowersThePlayersLivesAndPlaysLoseScript()
    {
        Play("start", "wait 0.55");
        UnityEngine.Random.InitState(Lose);
        // A loss reports the count as 7 and, 1.5 s later, starts LoseScript at label 2.
        Assert.Contains("Naninovel: variable G_WinCount = 7", Play("click paa", "wait 1.55"));
        Assert.Contains("Naninovel: script LoseScript from label 2", Play("wait 1.5"));
        Assert.Null(GameObject.Find("Heroine"));
    }

    [Fact]
    public void ADrawBringsTheCardBackForAnotherPick()
    {
        Play("start", "wait 0.55");
        UnityEngine.Random.InitState(DrawThenLose);
        // A draw sets no count. After 3.55 s the card is back at x 3.7 for another pick, and the
        // seed's second value makes that pick a loss.
        var draw = Play("click choki", "wait 3.55");
        Assert.DoesNotContain("G_WinCount", draw);
        Assert.Equal(3.7, At("Card(Clone)").x, 2);

        Assert.Contains("システム17", Play("click guu"));
        Assert.Contains("Naninovel: script LoseScript from label 2", Play("wait 3.05"));
    }

    [Theory]
    [InlineData(Win, "choki paa", "guu choki", "paa guu")]
    [InlineData(Lose, "choki guu", "guu paa", "paa choki")]
    [InlineData(DrawThenLose, "choki choki", "guu guu", "paa paa")]
    public void TheHeroinesHandFollowsTheOutcome(int seed, params string[] picks)
    {
        foreach (var pick in picks)
        {
            var hands = pick.Split(' ');
            // Each pair reloads the scene and reseeds, so every hand meets the same outcome. With
            // the win seed the target shows the hand that the player's hand beats, with the loss
            // seed the hand that beats it, and with the draw seed the same hand.
            Game.Load();
            Play("start", "wait 0.55");
            UnityEngine.Random.InitState(seed);
            Play("click " + hands[0]);
            Assert.Equal((hands[0], hands[1]), (Sprite("PlayerCard(Clone)"), Sprite("TargetCard(Clone)")));
        }
    }

    [Theory]
    [InlineData(0, "bo2 br5 ey1 mo3")]
    [InlineData(1, "bo2 br4 cl7 ey6 mo2")]
    [InlineData(2, "bo1b br2 cl6 cl7 ey6 mo5")]
    [InlineData(3, "bo1b br2 cl5 cl6 cl7 ey6 mo3")]
    [InlineData(4, "bo1a br1 cl4 cl5 cl6 cl7 ey6 mo3")]
    [InlineData(5, "bo1a br1 cl3 cl4 cl5 cl6 cl7 ey6 mo2")]
    [InlineData(6, "bo1a br1 cl2 cl3 cl4 cl5 cl6 cl7 ey1 mo4")]
    [InlineData(7, "bo1a br1 cl1 cl2 cl3 cl4 cl5 cl6 cl7 ey1 mo1")]
    [InlineData(-1, "")]
    public void TheExpressionFollowsTheCountLeft(int count, string parts)
    {
        // Calls Show directly, without playing a round; count -1 hides every part, and 7 shows all
        // of cl1 to cl7.
        var heroine = GameObject.Find("Heroine");
        heroine.GetComponent<CharacterViewManager>().Show(count);
        var shown = new List<string>();
        // Goes through the groups and also ha; ha has no children, so it adds nothing, yet it
        // stays active.
        foreach (Transform group in heroine.transform)
        {
            foreach (Transform part in group)
            {
                if (part.gameObject.activeSelf) shown.Add(part.gameObject.name);
            }
        }
        Assert.Equal(parts, string.Join(" ", shown));
        Assert.NotNull(GameObject.Find("ha"));
    }

    [Fact]
    public void TheWinSceneScrollsTheHeroineAndARightClickPlaysWin2ScriptOnce()
    {
        Play("start", "wait 0.55");
        UnityEngine.Random.InitState(Win);
        // 3.05 s runs the round through to WinScript. A second start then opens the scene with the
        // heroine scrolled up to 6.1 and the cl group showing a count of 6.
        Play("click guu", "wait 3.05", "start");
        Assert.NotNull(GameObject.Find("Tips"));
        Assert.Equal(6.1, At("Heroine").y, 2);
        Assert.NotNull(GameObject.Find("cl2"));
        Assert.Null(GameObject.Find("cl1"));

        // A right click while the heroine is still scrolling plays nothing.
        Assert.DoesNotContain("Win2Script", Play("wait 1.5", "rightclick"));
        Play("wait 3.05");
        // 3.05 s later, the scroll has brought her down to -6.1.
        Assert.Equal(-6.1, At("Heroine").y, 2);
        // The left click plays nothing, the first right click plays Win2Script and hides the
        // heroine, and the second right click plays nothing more; \r is removed so the check holds
        // for either newline.
        Assert.Equal("Naninovel: script Win2Script from label 6\n", Play("leftclick", "rightclick", "rightclick").Replace("\r", ""));
        Assert.Null(GameObject.Find("Heroine"));

        // The next start hides Tips again and puts the heroine back at -6.0.
        Play("start");
        Assert.Null(GameObject.Find("Tips"));
        Assert.Equal(-6.0, At("Heroine").y, 2);
    }

    [Fact]
    public void DraggingMovesTheHeroineUpAndDownWithinHerLimits()
    {
        // The camera maps 108 screen pixels to one unit, so moving 108 pixels up raises her from
        // -6 to -5; the 240-pixel horizontal move leaves x at -2.5.
        Play("start", "drag 960 540 1200 648");
        Assert.Equal((-2.5, -5.0), ((double)At("Heroine").x, Math.Round(At("Heroine").y, 2)));
        // Each of these drags is 1080 pixels, or 10 units, so two of them reach the 6.1 limit and
        // stay there; the same drags downwards stop at -6.1.
        Play("drag 960 0 960 1080", "drag 960 0 960 1080");
        Assert.Equal(6.1, At("Heroine").y, 2);
        Play("drag 960 1080 960 0", "drag 960 1080 960 0");
        Assert.Equal(-6.1, At("Heroine").y, 2);
    }

    [Fact]
    public void DraggingDoesNothingDuringTheScrollOrWhileTheHeroineIsHidden()
    {
        // Kept as a reference because Find will not see her once she is hidden.
        var heroine = GameObject.Find("Heroine");
        Play("start", "wait 0.55");
        UnityEngine.Random.InitState(Win);
        // After the round she is hidden, and a drag leaves her at -6.0.
        Play("click guu", "wait 3.05", "drag 960 540 960 648");
        Assert.Equal(-6.0, heroine.transform.position.y, 2);
        // Right after start she sits at 6.1 while scrolling, and a downward drag does not move
        // her.
        Play("start", "drag 960 540 960 432");
        Assert.Equal(6.1, heroine.transform.position.y, 2);
    }

    [Fact]
    public void TheSlidersSetTheVolumesAndSaveTheSettings()
    {
        // Set to ReadOnly first, so the check below shows that moving a slider sets SkipMode back
        // to Everything.
        Engine.GetService<IScriptPlayer>().SkipMode = PlayerSkipMode.ReadOnly;
        var bgm = Play("bgm 0.4");
        Assert.Contains("BGM2b = 0.4", bgm);
        Assert.Contains("Naninovel: settings saved", bgm);
        Assert.Equal(0.4f, Engine.GetService<IAudioManager>().BgmVolume);
        Assert.Equal(PlayerSkipMode.Everything, Engine.GetService<IScriptPlayer>().SkipMode);

        Assert.Contains("SFX2b = 0.3", Play("se 0.3"));
        // The hover sound then plays at the new sound volume.
        Assert.Contains("スイッチ01 at volume 0.3", Play("start", "wait 0.55", "enter guu"));
    }

    [Fact]
    public void TheNovelTestButtonPlaysTestScript()
    {
        Assert.Contains("Naninovel: script TestScript from label Test", Play("novel"));
    }

    [Fact]
    public void TheFlashTurnsWhiteAndFadesAtItsSpeedUntilItEnds()
    {
        var flash = GameObject.Find("Flash").GetComponent<SpriteRenderer>();
        Play("flash 2");
        Assert.Equal(1f, flash.color.a);
        Play("wait 0.5");
        // Speed 2 over 30 frames: the expected alpha is 1 scaled by 1 - 2/60 once per frame, about
        // 0.362.
        Assert.Equal(Math.Pow(1 - 2 / 60.0, 30), flash.color.a, 3);
        Play("flashend");
        Assert.Equal(0f, flash.color.a);
    }
}

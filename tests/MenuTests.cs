/*
 * Drives the game's menus, audio, scene buttons, cameras and small scene scripts through scripted
 * input lines passed to Play, then checks the resulting objects, time scale, saved preferences and
 * loaded scenes. Logged wraps Play so that anything written to the console during those lines can
 * be asserted on, such as a quit request.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuTests : GameTest
{
    /// <summary>
    /// Reads activeSelf, so an object counts as shown when its own flag is on, even if a parent is
    /// inactive.
    /// </summary>
    static bool Shown(string path) => Find(path).activeSelf;

    // What the game logs while these lines play.
    static string Logged(params string[] lines)
    {
        // The current writer is kept so the finally block can restore it; otherwise an exception
        // inside Play would leave later tests writing into this StringWriter.
        TextWriter console = System.Console.Out;
        var log = new StringWriter();
        System.Console.SetOut(log);
        try { Play(lines); }
        finally { System.Console.SetOut(console); }
        // Holds only what was written while these lines played, for example "Application.Quit"
        // after the quit button is clicked.
        return log.ToString();
    }

    [Fact]
    public void U1_EscapePausesAndClosesTheTopPanelFirst()
    {
        // Escape opens the pause menu and stops time at scale 0; each further Escape closes only
        // the topmost panel, and time returns to 1 only when the pause menu itself closes.
        Play("Escape");
        Assert.True(Shown("Canvas/PauseMenu"));
        Assert.Equal(0f, Time.timeScale);
        Play("click Canvas/PauseMenu/Options");
        Assert.True(Shown("Canvas/OptionsPanel"));
        Play("Escape");
        Assert.False(Shown("Canvas/OptionsPanel"));
        Assert.True(Shown("Canvas/PauseMenu"));
        // Opening and closing the exit panel in one Play call shows Escape again closes only that
        // panel and leaves the pause menu up.
        Play("click Canvas/PauseMenu/Exit", "Escape");
        Assert.False(Shown("Canvas/ExitPanel"));
        Assert.True(Shown("Canvas/PauseMenu"));
        Play("Escape");
        Assert.False(Shown("Canvas/PauseMenu"));
        Assert.Equal(1f, Time.timeScale);

        // The quit click goes through Logged so its console output can be checked.
        Play("Escape", "click Canvas/PauseMenu/Exit");
        Assert.Contains("Application.Quit", Logged("click Canvas/ExitPanel/Quit"));
    }

    [Fact]
    public void U2_VolumeSlidersSetMusicAndSfx()
    {
        Play("Escape", "click Canvas/PauseMenu/Options", "slider Canvas/OptionsPanel/BGMSlider 0.3", "slider Canvas/OptionsPanel/SFXSlider 0.8");
        Assert.Equal(0.3f, PlayerPrefs.GetFloat("BGMVolume"));
        Assert.Equal(0.3f, Get<AudioSource>("AudioManager").volume);
        Assert.Equal("30%", Get<TMPro.TMP_Text>("Canvas/OptionsPanel/BGMSlider/Label").text);
        // The hero's sfxVolume is expected at twice the slider's 0.8, compared to three decimal
        // places.
        Assert.Equal(1.6f, Hero.sfxVolume, 3);
    }

    [Fact]
    public void U3_MusicStartsAtSavedVolumeAndSwapsPerScene()
    {
        // The stored volume must be set after Reset and before Runner.Start, so that startup reads
        // 0.4.
        UnityHost.Reset();
        PlayerPrefs.SetFloat("BGMVolume", 0.4f);
        Runner.Start();
        AudioSource music = Get<AudioSource>("AudioManager");
        Assert.Equal((0.4f, true, "Pixel 7"), (music.volume, music.isPlaying, music.clip.name));
        SceneManager.LoadScene("Scene-2", LoadSceneMode.Additive);
        Play("wait 0.1");
        Assert.Equal("Pixel 14", music.clip.name);
        Get<Player3hp>("HeroKnight").ApplyDamage(500);
        Play("R", "wait 0.1"); // Scene-3, then the Player scene beside it: Scene-3's clip stays
        Assert.Equal("Pixel 9", music.clip.name);
        Play("click SceneButton"); // a single load: the music lives on, on its default clip
        // UnityEngine.Object converts to false once destroyed, so this checks the music source
        // survived the single-mode load.
        Assert.True(music);
        Assert.Same(music, Get<AudioSource>("AudioManager"));
        Assert.Equal("Pixel 1", music.clip.name);
    }

    [Fact]
    public void U4_SceneButtonLoadsItsScene()
    {
        // The target comes from the button's own sceneName field; Scene-1 being unloaded
        // afterwards shows the load replaced the open scenes.
        string target = Get<SeneControll>("SceneButton").sceneName;
        Play("click SceneButton");
        Assert.True(SceneManager.GetSceneByName(target).isLoaded);
        Assert.False(SceneManager.GetSceneByName("Scene-1").isLoaded);
    }

    [Fact]
    public void U5_HandleDragsItsWindow()
    {
        Play("drag Canvas/Inventory/Handle 30,-20");
        Assert.Equal(new Vector2(30, -20), Get<RectTransform>("Canvas/Inventory").anchoredPosition);
    }

    [Fact]
    public void U6_PlayerCameraIsEnabledUnlessTheTitleScreenIsLoaded()
    {
        Assert.True(Get<Camera>("Main Camera").enabled);
        // Reset clears the default setup so the title screen can be loaded first and the Player
        // scene added beside it.
        UnityHost.Reset();
        Scenes.Register();
        SceneManager.LoadScene("title-screen");
        SceneManager.LoadScene("Player", LoadSceneMode.Additive);
        Play("wait 0.05");
        Assert.False(Get<Camera>("Main Camera").enabled);
    }

    [Fact]
    public void U7_SwimGravityInScene1OutsideTheTitle()
    {
        Rigidbody2D body = Get<Rigidbody2D>("SwimGravity");
        // Gravity is reversed in Scene-1 and becomes normal once the title screen is loaded
        // alongside.
        Assert.Equal(-1f, body.gravityScale);
        SceneManager.LoadScene("title-screen", LoadSceneMode.Additive);
        Play("wait 0.1");
        Assert.Equal(1f, body.gravityScale);
    }

    [Fact]
    public void U8_StateSetsItsParameterWhilePlaying()
    {
        Animator anim = Hero.GetComponent<Animator>();
        Play("LeftShift");
        Assert.True(anim.GetBool("Rolling"));
        // Forcing the Idle state clears Rolling, so the parameter follows the state that is
        // playing rather than the key.
        Play("play HeroKnight Idle");
        Assert.False(anim.GetBool("Rolling"));
    }

    [Fact]
    public void U9_TopDownPlayerWalksRightWhileRightIsHeld()
    {
        Transform player = Find("TopDownPlayer").transform;
        float x = player.position.x;
        Play("Right", "Right", "Right");
        // Three frames of Right move the player more than 0.3 units, keep the sprite unflipped and
        // set Run.
        Assert.True(player.position.x > x + 0.3f);
        Assert.False(player.GetComponent<SpriteRenderer>().flipX);
        Assert.True(player.GetComponent<Animator>().GetBool("Run"));
        Assert.Contains("Application.Quit", Logged("Escape"));   // no attack this frame
    }

    [Fact]
    public void U10_DestroyEventRemovesItsObject()
    {
        Play("event SlideDust destroyEvent");
        // The destroyEvent animation event removes the object, so Find no longer returns it.
        Assert.Null(Find("SlideDust"));
    }
}

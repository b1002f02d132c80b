/*
 * Drives the title menu through scripted input and checks what the scene, audio, cameras and
 * PlayerPrefs show afterwards. Each test starts a scene with Start and then feeds it further
 * newline-separated commands through Run, in the order the game needs: press a key, wait out the
 * drop-in, then touch or click. The static helpers look up objects by name, turn world coordinates
 * into mouse pixels, and chain the touch and click steps needed to walk between rooms or move a
 * slider. Relaunch comes before any PlayerPrefs change that must be in place when the next Start
 * runs.
 */
using System;
using System.IO;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MenuJobTests : GameTest
{
    static Camera Cam(string name)
    {
        return Find(name).GetComponent<Camera>();
    }

    static string Text(string name)
    {
        return Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    static int Scene()
    {
        return SceneManager.GetActiveScene().buildIndex;
    }

    static float X(string name)
    {
        return Find(name).transform.position.x;
    }

    static float Y(string name)
    {
        return Find(name).transform.position.y;
    }

    /// <summary>
    /// Restarts and skips the title by pressing Space, then waits 4.1 seconds, just past the 4
    /// seconds after which the signs are shown, so the hand can move at once.
    /// </summary>
    static void Launch()
    {
        Relaunch();
        Start(0, "key Space\nwait 4.1");
    }

    /// <summary>
    /// Turns a world point into the pixel string that a mouse command takes: 960 plus 108 per unit
    /// of x relative to the camera, and 540 plus 108 per unit of y. For example, Px(-18, -22, 0)
    /// gives 960 + (-4 × 108) = 528 and 540 + 0 = 540, so the result is " 528 540", with the
    /// leading space that the command needs.
    /// </summary>
    static string Px(float cameraX, float x, float y)
    {
        return " " + Mathf.RoundToInt(960f + (x - cameraX) * 108f) + " " + Mathf.RoundToInt(540f + y * 108f);
    }

    // Walks the hand left over a menu collider into the next room.
    static void WalkLeft(string menuCollider)
    {
        // Moving the mouse to pixel x 0 sends the hand to the left edge. The collider is touched
        // and then released, because the room changes on the touch and the room's own hand comes
        // back in after the release.
        Run("mouse 0 540\nwait 0.4\ntouch PlayerHand " + menuCollider + "\nwait 0.05\nuntouch PlayerHand " + menuCollider);
    }

    // Grabs the slider in the room whose camera is at camX, drags it and lets go.
    static void Drag(string slider, float camX, float toX, float toY)
    {
        Vector3 at = Find(slider).transform.position;
        // The grab sequence depends on the saved HoldToHold setting. With hold on, the slider is
        // held with down and let go with up; with it off, one click grabs and a second click
        // releases.
        bool hold = GameSettings.instance.GetHoldToHold();
        Run("mouse" + Px(camX, at.x, at.y) + "\nwait 1.5\ntouch PlayerHand " + slider + "\nwait 0.05\n" + (hold ? "down" : "click"));
        Run("mouse" + Px(camX, toX, toY) + "\nwait 1\n" + (hold ? "up" : "click") + "\nwait 0.5\nuntouch PlayerHand " + slider);
    }

    [Fact]
    public void TitleDropsTheHandInAndBreaksIntoTheEvilTrack()
    {
        // Set before Start so that the title opens with dark mode already applied.
        PlayerPrefs.SetInt("EnableDarkMode", 1);
        Start(0, "wait 1");
        Assert.True(Shown("AnyKeyPrompt"));
        Assert.True(Shown("Black"));
        Assert.False(Shown("PlayerHand"));
        Assert.False(Shown("SettingsSign"));
        Assert.Equal("Menu", AudioManager.instance.music.clip.name);

        Run("key Space\nwait 0.5");
        Assert.False(Shown("AnyKeyPrompt"));
        Assert.False(Shown("Black"));
        Assert.True(Shown("PlayerHand"));
        Assert.False(Shown("PlaySign"));
        Run("wait 4");
        Assert.True(Shown("SettingsSign"));
        Assert.True(Shown("PlaySign"));

        // The camera shakes when the letters are hit: it is away from (0, 0, -10) after 0.5
        // seconds and back there 0.6 seconds later.
        Transform cam = Find("Camera3").transform;
        Run("touch PlayerHand TitleLetters\nwait 0.5");
        Assert.Equal("Menu Evil", AudioManager.instance.music.clip.name);
        Assert.NotEqual(new Vector3(0f, 0f, -10f), cam.position);
        Run("wait 0.6");
        Assert.Equal(new Vector3(0f, 0f, -10f), cam.position);

        Relaunch();
        // With VFX turned off before the restart, the evil track still plays but the camera stays
        // put.
        PlayerPrefs.SetInt("EnableVFX", 0);
        Start(0, "key Space\nwait 4\ntouch PlayerHand TitleLetters\nwait 0.5");
        Assert.Equal("Menu Evil", AudioManager.instance.music.clip.name);
        Assert.Equal(new Vector3(0f, 0f, -10f), Find("Camera3").transform.position);
    }

    [Fact]
    public void HandCrossingAMenuColliderSwitchesRoomAndTheRoomHandReenters()
    {
        // The hand is pushed to the left edge before the collider is touched, so it approaches
        // from the side that leads to the settings room.
        Start(0, "key Space\nwait 4.1\nmouse 0 540\nwait 0.3");
        Transform roomHand = Find("Settings1Hand").transform;
        Run("touch PlayerHand MenuCollider13\nwait 0.05");
        Assert.True(Cam("Camera1").enabled);
        Assert.False(Cam("Camera3").enabled);
        // While the camera switches, the settings room's hand waits below the screen. It is back
        // at (-18, -3.5) 1.5 seconds after the release.
        Assert.True(roomHand.position.y < -8f);
        Run("untouch PlayerHand MenuCollider13\nwait 1.5");
        Assert.Equal(new Vector3(-18f, -3.5f, 0f), roomHand.position);

        // Moving the mouse to pixel x 1919 sends the hand to the right edge. The same collider
        // then leads back to the middle room, and MenuCollider34 leads on to the play room.
        Run("mouse 1919 540\nwait 0.3\ntouch PlayerHand MenuCollider13\nwait 0.05\nuntouch PlayerHand MenuCollider13");
        Assert.True(Cam("Camera3").enabled);
        Assert.False(Cam("Camera1").enabled);
        Run("wait 0.3\ntouch PlayerHand MenuCollider34\nwait 0.05\nuntouch PlayerHand MenuCollider34");
        Assert.True(Cam("Camera4").enabled);
        Assert.False(Cam("Camera3").enabled);
        Assert.True(Find("PlayHand").transform.position.y < -8f);
        Run("wait 1.5");
        Assert.Equal(new Vector3(18f, -3.5f, 0f), Find("PlayHand").transform.position);
    }

    [Fact]
    public void SettingsSlidersAreSavedAndShownAgainOnTheNextStart()
    {
        // Every setting in one visit: the hand grabs with its own trigger, which the layers that
        // stay ignored after a menu item is dropped leave alone.
        Launch();
        WalkLeft("MenuCollider13");
        // Camera1 sits at x -18, so every drag in this room passes that as the offset for Px.
        Drag("MasterSlider", -18f, -22f, 0f);
        Assert.InRange(AudioListener.volume, 0.45f, 0.6f);
        Drag("MusicSlider", -18f, -20f, 1.8f);
        Assert.InRange(AudioManager.instance.music.volume, 0.75f, 0.9f);
        Drag("SFXSlider", -18f, -18f, -1.8f);
        Assert.InRange(AudioManager.instance.sfx.volume, 0.15f, 0.3f);
        // The slider is let go at y 2.5 but ends at 3 with Difficulty 2, so its position snaps to
        // a step.
        Drag("DifficultySlider", -18f, -14f, 2.5f);
        Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(3f, Y("DifficultySlider"));
        // A click on the resolution button selects it. The second click, after the hand leaves and
        // comes back 0.6 seconds later, switches it back to the plain sprite.
        Run("mouse" + Px(-18f, -11.5f, 2f) + "\nwait 1.5\ntouch PlayerHand ResSmall\nwait 0.05\nclick");
        Assert.Equal("ResSmall Selected", Find("ResSmall").GetComponent<SpriteRenderer>().sprite.name);
        Run("click\nuntouch PlayerHand ResSmall\nwait 0.6\ntouch PlayerHand ResSmall\nwait 0.05\nclick");
        Assert.Equal("ResSmall", Find("ResSmall").GetComponent<SpriteRenderer>().sprite.name);
        Run("click\nuntouch PlayerHand ResSmall");
        // MenuCollider21 moves on to the room at x -36, where the toggles take the same Drag steps
        // with that camera offset.
        WalkLeft("MenuCollider21");
        Drag("VFXToggle", -36f, -38f, 2f);
        Assert.Equal(0, PlayerPrefs.GetInt("EnableVFX"));
        Drag("HoldToggle", -36f, -34f, 0.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("HoldToHold"));
        Drag("DarkModeToggle", -36f, -34f, -1f);
        Assert.Equal(1, PlayerPrefs.GetInt("EnableDarkMode"));
        Assert.True(Shown("MenuDarkness"));
        Drag("AusModeToggle", -36f, -34f, -2.5f);
        Assert.Equal(1, PlayerPrefs.GetInt("EnableAusMode"));
        // Turning on AusMode rotates the room camera by 180 degrees around z.
        Assert.Equal(180f, Find("Camera2").transform.eulerAngles.z, 1);

        // After the restart the saved values must come back, both in the audio volumes and in
        // where each slider and toggle sits.
        Launch();
        Assert.InRange(AudioListener.volume, 0.45f, 0.6f);
        Assert.InRange(Y("MasterSlider"), -0.3f, 0.6f);
        Assert.InRange(AudioManager.instance.music.volume, 0.75f, 0.9f);
        Assert.InRange(Y("MusicSlider"), 1.5f, 2.4f);
        Assert.InRange(AudioManager.instance.sfx.volume, 0.15f, 0.3f);
        Assert.InRange(Y("SFXSlider"), -2.1f, -1.2f);
        Assert.Equal(3f, Y("DifficultySlider"));
        Assert.Equal(-38f, X("VFXToggle"));
        Assert.Equal(-34f, X("HoldToggle"));
        Assert.True(Shown("MenuDarkness"));
        Assert.Equal(-34f, X("DarkModeToggle"));
        // Camera3 is the title camera, so the rotation carries over to the first room after the
        // restart.
        Assert.Equal(180f, Find("Camera3").transform.eulerAngles.z, 1);
        Assert.Equal(-34f, X("AusModeToggle"));

        // Quitting clears the two modes (MenuManager.OnApplicationQuit); the rest stays.
        Run("quit");
        Assert.Equal(0, PlayerPrefs.GetInt("EnableAusMode"));
        Assert.Equal(0, PlayerPrefs.GetInt("EnableDarkMode"));
        Assert.Equal(2, PlayerPrefs.GetInt("Difficulty"));
        Assert.Equal(1, PlayerPrefs.GetInt("HoldToHold"));
    }

    [Fact]
    public void LanguageChoicesAreSavedSwapFontsToggleEnglishSignsAndMoveTheHighlight()
    {
        // The two arrays are matched by index. Each handler's position is the Language value it
        // saves, and the font at the same index is the one the prompt should use.
        string[] handlers = { "English", "French", "Dutch", "Italian", "PortuguesePT", "Greek", "Russian", "Japanese", "ChineseSimplified", "ChineseTraditional" };
        string[] fonts = { "Primary", "Primary", "Primary", "Primary", "Primary", "Secondary", "Secondary", "Secondary", "zhCN", "Secondary" };
        Start(0, "wait 0.5\nsend MenuManager ShowLanguageSelection");
        Assert.True(Shown("LanguageScreen"));
        // Selection runs from the last language down to English, so every language is set while a
        // different one is selected. On each pass, exactly one button shows the Selected sprite.
        for (int i = handlers.Length - 1; i >= 0; i--)
        {
            Run("send MenuManager OnSelect" + handlers[i]);
            Assert.Equal(i, PlayerPrefs.GetInt("Language"));
            Assert.Equal(fonts[i] + " Font", Find("AnyKeyPrompt").GetComponent<TextMeshProUGUI>().font.name);
            Assert.Equal(i == 0, Shown("EnglishSign"));
            Assert.Equal(i != 0, Shown("TranslatedSign"));
            foreach (string button in handlers)
            {
                Assert.Equal(button == handlers[i] ? "Button Selected" : "Button", Find(button).GetComponent<Image>().sprite.name);
            }
        }
        Run("send MenuManager OnSelectChineseSimplified\nsend MenuManager OnCloseLanguageSelect");
        Assert.False(Shown("LanguageScreen"));

        // The check after the restart expects the saved Chinese Simplified choice to survive
        // Relaunch and to set the button highlight, the font and the sign on the next start.
        Relaunch();
        Start(0, "wait 0.1");
        Assert.Equal("Button Selected", Find("ChineseSimplified").GetComponent<Image>().sprite.name);
        Assert.Equal("Button", Find("English").GetComponent<Image>().sprite.name);
        Assert.Equal("zhCN Font", Find("VersionLabel").GetComponent<TextMeshProUGUI>().font.name);
        Assert.False(Shown("EnglishSign"));
        Assert.True(Shown("TranslatedSign"));
    }

    [Fact]
    public void MenuOverlaysOpenAndCloseByButtonsPauseAndGamepadB()
    {
        // MaxLevel is given a value here so that the reset steps further down can show it kept on
        // Deny and removed on Confirm.
        PlayerPrefs.SetInt("MaxLevel", 3);
        Start(0, "key Space\nwait 4.1\ntouch PlayerHand TitleLetters\nwait 0.1\naction Pause");
        Assert.True(Shown("MenuPauseScreen"));
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioManager.instance.lowPassFilter.enabled);
        Run("action Pause");
        Assert.False(Shown("MenuPauseScreen"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioManager.instance.lowPassFilter.enabled);
        Run("action Pause");
        Assert.True(Shown("MenuPauseScreen"));
        // Gamepad button B closes the pause screen just as a second Pause does.
        Run("key Joystick1Button1");
        Assert.False(Shown("MenuPauseScreen"));

        Run("send MenuManager ShowLanguageSelection");
        Assert.True(Shown("LanguageScreen"));
        // With another overlay open, Pause closes that overlay and does not open the pause screen.
        Run("action Pause");
        Assert.False(Shown("LanguageScreen"));
        Assert.False(Shown("MenuPauseScreen"));
        Run("send MenuManager ShowLeaderboard");
        Assert.True(Shown("GlobalScores"));
        Run("key Joystick1Button1");
        Assert.False(Shown("LeaderboardScreen"));
        Assert.Equal(1f, Time.timeScale);

        Run("send MenuManager ShowResetConfirmation");
        Assert.True(Shown("ResetConfirmation"));
        Run("send MenuManager OnResetDeny");
        Assert.False(Shown("ResetConfirmation"));
        Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));
        Run("send MenuManager ShowResetConfirmation\nsend MenuManager OnResetConfirm\nwait 0.1");
        Assert.False(PlayerPrefs.HasKey("MaxLevel"));
        Assert.True(Shown("AnyKeyPrompt"));
        Assert.Equal(1f, Time.timeScale);

        // OnReportBug is checked by what it writes to the console. The writer is swapped in for
        // this one call, and the finally block puts the real console back even if the call throws.
        StringWriter output = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(output);
        try
        {
            Run("send MenuManager OnReportBug");
        }
        finally
        {
            Console.SetOut(console);
        }
        Assert.Contains("OpenURL: https://", output.ToString());
        Assert.False(EngineHost.QuitRequested);
        Run("send MenuManager OnGameQuit");
        Assert.True(EngineHost.QuitRequested);
    }

    [Fact]
    public void ControllerIsDetectedAndNavigatesTheMenuOverlaysAndTheGamePause()
    {
        Start(0, "wait 0.5");
        Assert.Equal("Press any key", Text("AnyKeyPrompt"));
        // Any gamepad button switches the prompt text and saves Input 1. A mouse click later
        // switches it back to 0.
        Run("key Joystick1Button0");
        Assert.Equal("Press any button", Text("AnyKeyPrompt"));
        Assert.Equal(1, PlayerPrefs.GetInt("Input"));

        Run("wait 4.1\ntouch PlayerHand TitleLetters\nstick 0.5 0\nstick 0 0\nsend MenuManager ShowLanguageSelection");
        Assert.True(Shown("English Highlight"));
        Assert.True(Shown("LanguageScreen ClosePrompt"));
        Assert.False(Shown("LanguageScreen Exit"));
        // Starting from English, one step right and one step down lands on Italian, whose index is
        // 3. Interact then saves that index as the language.
        Run("stick 1 0\nstick 0 0\nstick 0 -1\nstick 0 0");
        Assert.False(Shown("English Highlight"));
        Assert.True(Shown("Italian Highlight"));
        Run("action Interact");
        Assert.Equal(3, PlayerPrefs.GetInt("Language"));
        Assert.Equal("Button Selected", Find("Italian").GetComponent<Image>().sprite.name);
        Run("key Joystick1Button1");
        Assert.False(Shown("LanguageScreen"));
        Assert.False(Shown("Italian Highlight"));

        Run("action Pause");
        Assert.True(Shown("PauseResume Highlight"));
        // One step down from Resume reaches the menu's reset entry. Interact there brings back the
        // title prompt and clears the pause freeze and the audio filter.
        Run("stick 0 -1\nstick 0 0\naction Interact\nwait 0.1");
        Assert.True(Shown("AnyKeyPrompt"));
        Assert.Equal("Press any button", Text("AnyKeyPrompt"));
        Assert.Equal(1f, Time.timeScale);
        Assert.False(AudioManager.instance.lowPassFilter.enabled);
        Run("click");
        Assert.Equal("Press any key", Text("AnyKeyPrompt"));
        Assert.Equal(0, PlayerPrefs.GetInt("Input"));

        Relaunch();
        // In the level scene, two steps down from Resume reach MainMenu. Choosing it loads scene 0
        // and sets MenuReturnFromGame.
        Start(1, "wait 3.6\nstick 0.5 0\nstick 0 0\naction Pause");
        Assert.True(Shown("PauseMenu"));
        Assert.True(Shown("Resume Highlight"));
        Run("stick 0 -1\nstick 0 0\nstick 0 -1\nstick 0 0");
        Assert.True(Shown("MainMenu Highlight"));
        Run("action Interact\nwait 2.2");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.Equal(1, PlayerPrefs.GetInt("MenuReturnFromGame"));
    }

    [Fact]
    public void NewGamePlaysTheIntroThenLevelOneAndContinueAndLevelSelectLoadLevels()
    {
        Start(0, "key Space\nwait 4.1\nsend ButtonManager NewGameButton\nwait 2.1");
        Assert.Equal(2, Scene());
        Assert.Equal("Intro", AudioManager.instance.music.clip.name);
        // The intro scene, index 2, is still running at 21.6 seconds in total and gives way to
        // scene 1 within another second.
        Run("wait 19.5");
        Assert.Equal(2, Scene());
        Run("wait 1");
        Assert.Equal(1, Scene());
        Assert.Equal(1, LevelManager.instance.GetCurrentLevel());
        Assert.True(Shown("Level1"));

        Relaunch();
        // A click during the intro skips it, and level 1's music is already playing 5.5 seconds
        // later.
        Start(0, "send ButtonManager NewGameButton\nwait 3\nclick\nwait 5.5");
        Assert.Equal(1, Scene());
        Assert.Equal("Level 1", AudioManager.instance.music.clip.name);

        Relaunch();
        PlayerPrefs.SetInt("MaxLevel", 3);
        Start(0, "wait 0.5");
        Assert.True(Shown("ContinueLabel"));
        Assert.False(Shown("StartLabel"));
        // With MaxLevel 3, only items 1 to 3 are usable. Items 4 to 8 show their NoTouchy cover.
        for (int i = 1; i <= 8; i++)
        {
            Assert.Equal(i > 3, Shown("LevelItem" + i + " NoTouchy"));
        }
        Run("send ButtonManager ContinueButton\nwait 2.1");
        Assert.Equal(1, Scene());
        Assert.Equal(3, LevelManager.instance.GetCurrentLevel());
        Assert.True(Shown("Level3"));

        Relaunch();
        Start(0, "wait 0.5\nsend LevelManager LoadLevel 2\nwait 0.1");
        Assert.Equal(1, Scene());
        Assert.True(Shown("Level2"));
        Assert.Equal(2, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void DebugOverlayRefreshesOnU()
    {
        PlayerPrefs.SetInt("MaxLevel", 4);
        Start(0, "wait 0.5");
        Assert.Contains("Reached Level: 4", Text("DebugText"));
        Assert.Contains("Lights Out achievement progress: 00000000.", Text("DebugText"));
        // The debug text is not refreshed on its own: DM2 only shows, as the second digit, once U
        // is pressed.
        PlayerPrefs.SetInt("DM2", 1);
        Run("wait 0.5");
        Assert.Contains("Lights Out achievement progress: 00000000.", Text("DebugText"));
        Run("key U");
        Assert.Contains("Lights Out achievement progress: 01000000.", Text("DebugText"));
    }
}

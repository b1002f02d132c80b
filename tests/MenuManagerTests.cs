/*
 * Checks the menu manager's own rules: what quitting writes to the prefs file, when Pause is
 * allowed and how often it toggles, how overlays freeze and close, the return from a level, and
 * which play panel appears once every level is reached. Each test sets its PlayerPrefs before
 * Start and then reads the scene through Shown or the managers' instances.
 */
using System;
using System.IO;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MenuManagerTests : GameTest
{
    [Fact]
    public void QuitSavesTheModeFlagsItClears()
    {
        string path = Path.GetTempFileName();
        // PLAYERPREFS_PATH sends the saved prefs to a temporary file, which is read back as JSON
        // under "ints". The finally block clears the variable and deletes the file so that later
        // tests use the default store.
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", path);
        try
        {
            PlayerPrefs.SetInt("MaxLevel", 8);
            Start(0, "wait 1\nsend ButtonManager SwitchModeButton\nwait 3\nquit");
            JsonNode ints = JsonNode.Parse(File.ReadAllText(path))["ints"];
            Assert.Equal(8, (int)ints["MaxLevel"]);
            // The mode flag set by SwitchModeButton and the return flag are both saved as 0 on
            // quit, while MaxLevel keeps its value.
            Assert.Equal(0, (int)ints["RemixActive"]);
            Assert.Equal(0, (int)ints["MenuReturnFromGame"]);
        }
        finally
        {
            Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", null);
            File.Delete(path);
        }
    }

    [Fact]
    public void PauseWaitsForTheTitleBreakAndAHeldPressTogglesOnce()
    {
        // Pause does nothing until the title letters have been hit.
        Start(0, "key Space\nwait 4.1\naction Pause");
        Assert.False(Shown("MenuPauseScreen"));

        Run("touch PlayerHand TitleLetters\nwait 0.1");
        // Holding the action down for half a second and then releasing it opens the screen only
        // once. A fresh press is needed to close it.
        EngineHost.SetAction("Pause", true);
        Program.Wait(0.5f);
        Assert.True(Shown("MenuPauseScreen"));
        EngineHost.SetAction("Pause", false);
        Program.Wait(0.1f);
        Assert.True(Shown("MenuPauseScreen"));
        Run("action Pause");
        Assert.False(Shown("MenuPauseScreen"));
    }

    [Fact]
    public void OverlaysFreezeAndMuffleUntilClosedAndPauseClosesTheOpenOne()
    {
        PlayerPrefs.SetInt("MaxLevel", 2);
        Start(0, "key Space\nwait 4.1\ntouch PlayerHand TitleLetters\nwait 0.1");
        string[][] overlays =
        {
            new[] { "LanguageScreen", "ShowLanguageSelection", "OnCloseLanguageSelect" },
            new[] { "LeaderboardScreen", "ShowLeaderboard", "OnCloseLeaderboard" },
            new[] { "ResetConfirmation", "ShowResetConfirmation", "OnResetDeny" },
        };
        foreach (string[] overlay in overlays)
        {
            Run("send MenuManager " + overlay[1]);
            Assert.True(Shown(overlay[0]));
            Assert.Equal(0f, Time.timeScale);
            Assert.True(AudioManager.instance.lowPassFilter.enabled);
            Assert.True(Cursor.visible);
            Run("wait 0.1");
            // The hand's paused flag is set only after a short wait, not in the same step that
            // opens the overlay.
            Assert.True(GrabHander.instance.paused);
            Run("send MenuManager " + overlay[2]);
            Assert.False(Shown(overlay[0]));
            Assert.Equal(1f, Time.timeScale);
            Assert.False(AudioManager.instance.lowPassFilter.enabled);
            Assert.False(Cursor.visible);

            Run("send MenuManager " + overlay[1] + "\naction Pause");
            Assert.False(Shown(overlay[0]));
            Assert.False(Shown("MenuPauseScreen"));
            Assert.Equal(1f, Time.timeScale);
        }
        // MaxLevel is still 2, so OnResetDeny closed the confirmation without clearing progress.
        Assert.Equal(2, PlayerPrefs.GetInt("MaxLevel"));
    }

    [Fact]
    public void ReturningFromAGameSkipsThePromptAndShowsTheSigns()
    {
        PlayerPrefs.SetInt("MaxLevel", 2);
        // Returning through MainMenuButton skips the any-key prompt and shows the signs and the
        // hand straight away. The hand becomes active about a second later.
        Start(1, "wait 3\nsend GameManager MainMenuButton\nwait 2.1");
        Assert.Equal(0, SceneManager.GetActiveScene().buildIndex);
        Assert.False(Shown("AnyKeyPrompt"));
        Assert.True(Shown("SettingsSign"));
        Assert.True(Shown("PlaySign"));
        Assert.True(Shown("PlayerHand"));
        Run("wait 1.1");
        Assert.True(GrabHander.instance.active);
    }

    [Fact]
    public void ModePanelReplacesThePlayBoxOnceEveryLevelIsReached()
    {
        // With MaxLevel 7 the normal play box is shown. At 8 it is replaced by the endless mode
        // and endless leaderboard boxes.
        PlayerPrefs.SetInt("MaxLevel", 7);
        Start(0, "wait 0.1");
        Assert.True(Shown("PlayBox"));
        Assert.False(Shown("EndlessModeBox"));

        Relaunch();
        PlayerPrefs.SetInt("MaxLevel", 8);
        Start(0, "wait 0.1");
        Assert.False(Shown("PlayBox"));
        Assert.True(Shown("EndlessModeBox"));
        Assert.True(Shown("EndlessLeaderboardBox"));
    }
}

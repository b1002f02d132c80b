/*
 * Checks the GameSettings defaults, then sets difficulty, Aus mode and dark mode and looks for
 * their effects in level 1.
 */
using UnityEngine;
using Xunit;

public class GameSettingsTests : GameTest
{
    [Fact]
    public void DefaultsAndKeysMatchWhatOtherScriptsReadDirectly()
    {
        Start(0, "wait 0.1");
        GameSettings settings = GameSettings.instance;
        Assert.Equal(1, settings.GetDifficulty());
        Assert.True(settings.GetEnableVFX());
        Assert.False(settings.GetHoldToHold());
        Assert.Equal(1f, settings.GetVolume(GameSettings.ChannelType.Music));

        settings.SetDifficulty(2);
        settings.SetAusMode(1);
        settings.SetDarkMode(1);
        Run("send LevelManager LoadLevel 1\nwait 0.1");
        // On level 1 these settings show up as a 30 s Timer1, a camera turned 180 degrees about z
        // (compared to one decimal place) and a visible hand silhouette.
        Assert.Equal(30f, Find("Timer1").GetComponent<Timer>().totalTime);
        Assert.Equal(180f, Find("Main Camera").transform.eulerAngles.z, 1);
        Assert.True(Shown("PlayerHandSilhouette"));
    }
}

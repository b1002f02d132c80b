/*
 * Tests for AchievementManager that count achievements through unlockAchievement and
 * WolfPetCounter, then relaunch the game. Each test checks three places: the live entries in
 * Scenes.achievementData, the list from Services.Saved(), and the Steam state from
 * Services.OnSteam. The same index names the same achievement in all three. Steam state and
 * PlayerPrefs survive a Restart, so a test can change either one before relaunching and then check
 * how the load reconciles them.
 */
using Steamworks;
using Steamworks.Data;
using UnityEngine;
using Xunit;

public class AchievementManagerTests : GameTest
{
    /// <summary>
    /// These are the live entries the game reads and changes. A value checked here after Restart
    /// shows what the load produced, not what was set earlier in the run.
    /// </summary>
    static AchievementInfomation[] Data => Scenes.achievementData.achievements;

    /// <summary>
    /// Relaunch first asserts that no script has thrown, then resets the engine. Starting scene 0
    /// and running it for 0.1 s gives the loading code time to run before the test checks anything.
    /// </summary>
    static void Restart()
    {
        Relaunch();
        Start(0, "wait 0.1");
    }

    [Fact]
    public void ProgressCountsToTheGoalAndStopsThere()
    {
        Start(1, "wait 0.1");
        // Goal 3 means the first two counts only raise Progress (0, then 1, then 2). The third
        // count is the one that marks the entry achieved and sets it on Steam.
        Assert.Equal(3, Data[16].Goal);
        AchievementManager.instance.unlockAchievement(16);
        AchievementManager.instance.unlockAchievement(16);
        Assert.Equal(2, Services.Saved()[16].Progress);
        Assert.False(Services.Saved()[16].isAchieved);
        Assert.False(Services.OnSteam(16));

        // Petting the wolf counts on the same entry, so its goal is reached without an unlock.
        GameManager.instance.WolfPetCounter();
        Assert.True(Services.Saved()[15].isAchieved);
        // This third count on entry 16 brings Progress to 3, its Goal. The same call marks the
        // entry achieved in the save and on Steam.
        AchievementManager.instance.unlockAchievement(16);
        Assert.Equal(3, Services.Saved()[16].Progress);
        Assert.True(Services.Saved()[16].isAchieved);
        Assert.True(Services.OnSteam(16));
    }

    [Fact]
    public void RestartLoadsTheSaveAndMergesSteamUnlocksWithoutRemovingAny()
    {
        Start(0, "wait 0.1");
        AchievementManager.instance.unlockAchievement(16);
        AchievementManager.instance.unlockAchievement(16);
        AchievementManager.instance.unlockAchievement(3);
        // Clearing 3 on Steam and triggering 2 there makes Steam and the save disagree in both
        // directions. Entry 3 is achieved only locally and entry 2 only on Steam.
        new Achievement(Data[3].SteamBackendName).Clear();
        new Achievement(Data[2].SteamBackendName).Trigger();
        // A fresh launch starts from the asset's values.
        Scenes.achievementData.ResetAchievementData();
        Restart();

        // After the restart, entry 16 keeps its saved Progress of 2 and stays locked. Entry 3
        // stays achieved from the save and is set on Steam again. Entry 2 is taken from Steam, and
        // its saved Progress is raised to its Goal.
        Assert.Equal(2, Data[16].Progress);
        Assert.False(Data[16].isAchieved);
        Assert.True(Data[3].isAchieved);
        Assert.True(Services.OnSteam(3));
        Assert.True(Data[2].isAchieved);
        Assert.Equal(Data[2].Goal, Services.Saved()[2].Progress);
    }

    [Fact]
    public void SavedListWithOtherNamesOrLengthIsReset()
    {
        foreach (int round in new[] { 0, 1 })
        {
            Start(0, "wait 0.1");
            AchievementManager.instance.unlockAchievement(16);
            // Round 0 keeps the stored list's length but renames the "Down Under" entry. Round 1
            // stores a list with a single entry marked achieved. Either mismatch must make the
            // load throw the stored list away.
            PlayerPrefs.SetString("AchievementData", round == 0
                ? PlayerPrefs.GetString("AchievementData").Replace("\"Down Under\"", "\"Way Down\"")
                : "{\"achievements\":[{\"Name\":\"Hands On\",\"isAchieved\":true,\"Progress\":1}]}");
            Restart();
            // A rejected list leaves Progress at 0 and nothing unlocked, and the stored list is
            // replaced by a full 23-entry one with the expected names.
            Assert.Equal(0, Data[16].Progress);
            Assert.False(Data[0].isAchieved);
            Assert.Equal(23, Services.Saved().Length);
            Assert.Equal("Down Under", Services.Saved()[16].Name);
            // This ends the round's run without clearing PlayerPrefs, so round 1 starts a new game
            // over whatever round 0 left stored.
            Relaunch();
        }
    }

    [Fact]
    public void WithoutSteamUnlocksStayLocal()
    {
        Start(0, "wait 0.1");
        new Achievement(Data[2].SteamBackendName).Trigger();
        // The flag is set on the shared data object, so it is cleared in finally. Without that, a
        // failing assert would leave it set for any code that runs afterwards.
        Scenes.achievementData.SteamNotConnected = true;
        try
        {
            AchievementManager.instance.unlockAchievement(3);
            // Start is called again while Steam counts as not connected. Entry 2 staying locked
            // shows that this load took nothing from Steam, and entry 3 never reaches Steam.
            AchievementManager.instance.Start();
            Assert.True(Services.Saved()[3].isAchieved);
            Assert.False(Services.OnSteam(3));
            Assert.False(Data[2].isAchieved);
        }
        finally
        {
            Scenes.achievementData.SteamNotConnected = false;
        }
    }
}

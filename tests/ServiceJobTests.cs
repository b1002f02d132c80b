/*
 * Drives the game through its Steam features (achievements, leaderboards, stats and the stat store
 * file), then compares what the game saved in PlayerPrefs with what the Steamworks calls report.
 * The Services helpers read the saved achievement JSON, Steam achievement state, leaderboard
 * scores and on-screen TextMeshPro text. The tests combine these helpers with scripted input and
 * with contact calls made directly on items. Several tests call Relaunch and then Start to show
 * that state carries over a restart.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using Steamworks;
using Steamworks.Data;
using TMPro;
using UnityEngine;
using Xunit;

/// <summary>What the game saved and what the Steam stand-in holds, for the service tests.</summary>
static class Services
{
#pragma warning disable CS0649 // filled by JsonUtility
    [Serializable]
    public class SavedList
    {
        public SavedAchievement[] achievements;
    }

    [Serializable]
    public class SavedAchievement
    {
        public string Name;
        public bool isAchieved;
        public int Progress;
    }
#pragma warning restore CS0649

    public static SavedAchievement[] Saved()
    {
        return JsonUtility.FromJson<SavedList>(PlayerPrefs.GetString("AchievementData")).achievements;
    }

    public static bool OnSteam(int index)
    {
        // Looks up the Steam backend name of the indexed achievement in the game's data and asks
        // Steam whether that achievement is unlocked.
        return new Achievement(Scenes.achievementData.achievements[index].SteamBackendName).State;
    }

    public static Leaderboard Board(string name)
    {
        // Blocks on the async lookup with Result and then reads Value, so a board that cannot be
        // found throws instead of returning null.
        return SteamUserStats.FindLeaderboardAsync(name).Result.Value;
    }

    /// <summary>The local player's best score on a board, 0 if none.</summary>
    public static int PlayerBest(string name)
    {
        // Takes the first friends entry as the player's own score; when the board has no friends
        // entries, it returns 0.
        LeaderboardEntry[] own = Board(name).GetScoresFromFriendsAsync().Result;
        return own.Length == 0 ? 0 : own[0].Score;
    }

    public static string Text(string name)
    {
        return Scenes.Find(name).GetComponent<TextMeshProUGUI>().text;
    }

    public static float Alpha(string name)
    {
        return Scenes.Find(name).GetComponent<TextMeshProUGUI>().color.a;
    }

    public static string[] Lines(string name)
    {
        // Splits on newlines, drops empty entries and trims a trailing carriage return, so both LF
        // and CRLF text give one string per shown line.
        return Text(name).Split('\n', StringSplitOptions.RemoveEmptyEntries).Select(l => l.TrimEnd('\r')).ToArray();
    }
}

public class ServiceJobTests : GameTest
{
    static GameObject ItemWhere(Func<Item, bool> match)
    {
        // First throws when no grabbable item matches, so a missing item makes the test fail at
        // once.
        return GameObject.FindGameObjectsWithTag("Grabbable").First(g => match(g.GetComponent<Item>()));
    }

    /// <summary>The item the first request hand asks for reaches it (what `touch` does; item names may hold spaces).</summary>
    static GameObject DeliverToFirstHand()
    {
        // itemNeedIndex1 is the item index the first hand asks for, and the matching item is
        // chosen by that index.
        int want = UnityEngine.Object.FindFirstObjectByType<NeedLogic>().itemNeedIndex1;
        GameObject item = ItemWhere(i => i.itemIndex == want);
        EngineHost.BeginContact(item, Find("RequestHand1"));
        return item;
    }

    [Fact]
    public void EndlessHighScoreIsSubmittedAndShownOnTheLeaderboard()
    {
        PlayerPrefs.SetInt("MaxLevel", 8);
        Start(0, "wait 1.5\nsend ButtonManager EndlessModeButton\nwait 11\nmouse 960 540");
        int before = Services.PlayerBest("globalLeaderboard");
        DeliverToFirstHand();
        Run("wait 0.5");
        int high = PlayerPrefs.GetInt("HighScore");
        Assert.True(high > 0);
        // The test expects both boards to hold the higher of the earlier best and the new score.
        // For example, an earlier best of 50 and a new high of 30 should still show 50.
        int best = Math.Max(before, high);
        Assert.Equal(best, Services.PlayerBest("globalLeaderboard"));
        Assert.Equal(best, Services.PlayerBest("FriendsHighScoreLeaderboard"));
        // A rival with a score of 1 is added so the ranking can be checked: the player's line must
        // come before the rival's line and must carry its own rank.
        Services.Board("globalLeaderboard").AddEntry("Job13 Rival", 1);

        Run("send GameManager MainMenuButton\nwait 4\nsend MenuManager ShowLeaderboard");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        Assert.True(Shown("GlobalScores"));
        string[] global = Services.Lines("GlobalScores");
        // Lines take the form "rank. name: score", such as "3. Name: 120", so matching on the
        // ending finds a line without knowing its rank.
        int me = Array.FindIndex(global, l => l.EndsWith(". " + SteamClient.Name + ": " + best));
        int rival = Array.FindIndex(global, l => l.EndsWith(". Job13 Rival: 1"));
        Assert.InRange(me, 0, rival - 1);
        Assert.Equal((me + 1) + ". " + SteamClient.Name + ": " + best, global[me]);
        // The friends board must show only the player, ranked first.
        Assert.Equal(new[] { "1. " + SteamClient.Name + ": " + best }, Services.Lines("FriendScores"));
    }

    [Fact]
    public void UnlocksAreSavedMirroredToSteamSyncedBackAndShownOnTheBoard()
    {
        Start(0, "wait 0.5");
        Assert.Equal("Hands On", Services.Text("ToDo0 Name"));
        // An alpha of 0.2 marks a locked achievement label, and an alpha of 1 marks an unlocked
        // one.
        Assert.Equal(0.2f, Services.Alpha("ToDo0 Name"));
        Run("key Space\nwait 3.5");
        Assert.True(Services.Saved()[0].isAchieved);
        Assert.Equal(1, Services.Saved()[0].Progress);
        Assert.True(Services.OnSteam(0));
        Assert.Equal(1f, Services.Alpha("ToDo0 Name"));
        Assert.Equal(1f, Services.Alpha("ToDo0 Description"));
        Assert.Equal(0.2f, Services.Alpha("ToDo1 Name"));

        // Unlocked on Steam from another machine: the next start shows it.
        new Achievement(Scenes.achievementData.achievements[3].SteamBackendName).Trigger();
        Relaunch();
        Start(0, "wait 0.1");
        Assert.True(Services.Saved()[3].isAchieved);
        Assert.Equal("Wrong Pot", Services.Text("ToDo3 Name"));
        Assert.Equal(1f, Services.Alpha("ToDo3 Name"));
        Assert.Equal(1f, Services.Alpha("ToDo0 Name"));
        Assert.Equal(0.2f, Services.Alpha("ToDo2 Name"));
    }

    [Fact]
    public void DropsGivesAndSlapsAreSavedAndClearedByReset()
    {
        // Remix level 1: every item is forbidden, so grabbing one earns a slap.
        PlayerPrefs.SetInt("MaxLevel", 8);
        PlayerPrefs.SetInt("RemixActive", 1);
        Start(1, "wait 4\nmouse 960 540");
        GameObject given = DeliverToFirstHand();
        // The slapped item must be a different object from the one already delivered to the hand.
        GameObject slapped = ItemWhere(i => i.forbidden && i.gameObject != given);
        EngineHost.BeginContact(slapped, Find("PlayerHand"));
        Run("wait 0.1\nclick\nwait 1");
        EngineHost.EndContact(slapped, Find("PlayerHand"));
        EngineHost.BeginContact(ItemWhere(i => i.gameObject != given && i.gameObject != slapped), Find("GodHand"));
        Run("wait 0.1\nsend GameManager MainMenuButton\nwait 3");
        Assert.Equal(0, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
        // Each pair holds the PlayerPrefs key and the Steam stat for the same counter; returning
        // to the menu must have saved both of them.
        foreach (var (local, steam) in new[] { ("s_Drops", "itemDrops"), ("s_Gives", "itemGives"), ("s_Slaps", "slaps") })
        {
            Assert.Equal(1, PlayerPrefs.GetInt(local));
            Assert.Equal(1, SteamUserStats.GetStatInt(steam));
        }

        Run("send MenuManager ShowResetConfirmation\nsend MenuManager OnResetConfirm\nwait 0.5");
        Assert.False(PlayerPrefs.HasKey("MaxLevel"));
        foreach (var (local, steam) in new[] { ("s_Drops", "itemDrops"), ("s_Gives", "itemGives"), ("s_Slaps", "slaps") })
        {
            // The -1 default makes a deleted key fail this check, so the reset must write 0 and
            // not just remove the key.
            Assert.Equal(0, PlayerPrefs.GetInt(local, -1));
            Assert.Equal(0, SteamUserStats.GetStatInt(steam));
        }
        // Rereading stats from Steam checks that the zero was stored there and not only set in
        // memory.
        SteamUserStats.RequestCurrentStats();
        Assert.Equal(0, SteamUserStats.GetStatInt("itemGives"));
    }

    [Fact]
    public void SteamKeepsStatsAndScoresFromAnEarlierRunInItsStoreFile()
    {
        string path = Path.GetTempFileName();
        // Seeds the store file with an itemGives stat of 2 and one global leaderboard entry from
        // an earlier run.
        File.WriteAllText(path, "{\"stats\": {\"itemGives\": 2}, \"achievements\": [], "
            + "\"leaderboards\": {\"globalLeaderboard\": [{\"name\": \"Earlier Run\", \"score\": 4321}]}}");
        Environment.SetEnvironmentVariable("STEAM_STORE_PATH", path);
        try
        {
            Start(1, "wait 4\nmouse 960 540");
            DeliverToFirstHand();
            Run("wait 0.1\nsend GameManager MainMenuButton\nwait 3\nsend MenuManager ShowLeaderboard");
            // One delivery on top of the stored 2 gives 3, both in PlayerPrefs and in the store
            // file that is written back.
            Assert.Equal(3, PlayerPrefs.GetInt("s_Gives"));
            Assert.Equal(3, (int)JsonNode.Parse(File.ReadAllText(path))["stats"]["itemGives"]);
            Assert.Equal("1. Earlier Run: 4321", Services.Lines("GlobalScores")[0]);
        }
        finally
        {
            // Clearing the variable and deleting the file keep later tests from using this store.
            Environment.SetEnvironmentVariable("STEAM_STORE_PATH", null);
            File.Delete(path);
        }
    }

    [Fact]
    public void SteamStartsServesTheTestHelpersAndShutsDownOnQuit()
    {
        var logs = new List<string>();
        // Collects every log line so the answers printed by the Steam helper buttons can be
        // checked.
        Application.LogCallback log = (line, stack, type) => logs.Add(line);
        Application.logMessageReceived += log;
        try
        {
            Start(0, "wait 0.5");
            Assert.True(SteamClient.IsValid);
            Assert.False(Scenes.achievementData.SteamNotConnected);
            Assert.False(StatManager.instance.SteamNotConnected);

            Run("send SteamIntegration UnlockTestAchievement\nsend SteamIntegration IsTestAchievementUnlocked");
            Assert.True(new Achievement("Test_Achievement").State);
            Assert.Contains("Is Test_Achievement unlocked?: True", logs);
            Run("send SteamIntegration ResetTestAchievement\nsend SteamIntegration IsTestAchievementUnlocked");
            Assert.False(new Achievement("Test_Achievement").State);
            Assert.Contains("Is Test_Achievement unlocked?: False", logs);
        }
        finally
        {
            Application.logMessageReceived -= log;
        }

        // After a quit, Steam must be shut down, and a relaunch must bring the client back.
        Run("quit");
        Assert.False(SteamClient.IsValid);
        Relaunch();
        Start(0, "wait 0.1");
        Assert.True(SteamClient.IsValid);
    }

    [Fact]
    public void TwoHoursOfPlayUnlockTheAchievement()
    {
        // This value is 10 seconds short of 7200 s, which is two hours. The saved total is still
        // 7190 at 9.5 s and reaches 7200 by 10.1 s, so the ten seconds arrive in one step.
        PlayerPrefs.SetInt("TotalPlayTime", 7190);
        Start(0, "wait 9.5");
        Assert.Equal(7190, PlayerPrefs.GetInt("TotalPlayTime"));
        Assert.False(Services.Saved()[7].isAchieved);
        Run("wait 0.6");
        Assert.Equal(7200, PlayerPrefs.GetInt("TotalPlayTime"));
        Assert.True(Services.Saved()[7].isAchieved);
        Assert.True(Services.OnSteam(7));
        // The play-time tracker is no longer shown once the achievement is earned.
        Assert.False(Shown("GameTimeTracker"));
    }
}

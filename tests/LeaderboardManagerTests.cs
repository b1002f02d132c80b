/*
 * Tests for the leaderboard text: long names are cut, friend lines are numbered, and a Steam
 * shutdown right after start shows the not-connected message on both boards.
 */
using System.Linq;
using Steamworks;
using UnityEngine;
using Xunit;

public class LeaderboardManagerTests : GameTest
{
    [Fact]
    public void LongNamesAreCutAndFriendsAreNumberedFromOne()
    {
        // A stored HighScore of 1 gives TestSubmitPlayerPrefsHighScore a value to send.
        PlayerPrefs.SetInt("HighScore", 1);
        Start(0);
        Services.Board("globalLeaderboard").AddEntry("A Very Long Steam Name Indeed", 2);
        Services.Board("FriendsHighScoreLeaderboard").AddEntry("LB Friend Above", int.MaxValue);
        Run("wait 1.2");
        LeaderboardManager.INSTANCE.TestSubmitPlayerPrefsHighScore();
        Run("wait 0.1");

        // The name is cut to its first 20 characters, "A Very Long Steam Na", and "..." is added.
        // Exactly one line must end this way.
        Assert.Single(Services.Lines("GlobalScores"), l => l.EndsWith(". A Very Long Steam Na...: 2"));
        int best = Services.PlayerBest("FriendsHighScoreLeaderboard");
        // Only the player's own line is expected, numbered 1 and showing the score the board holds
        // for the player. The friend entry added at int.MaxValue does not appear.
        Assert.Equal(new[] { "1. " + SteamClient.Name + ": " + best }, Services.Lines("FriendScores"));
    }

    [Fact]
    public void SteamDownAtStartShowsNotConnected()
    {
        Start(0);
        // Steam is shut down right after the scene starts, before the boards have had time to
        // load.
        SteamClient.Shutdown();
        try
        {
            Run("wait 1.1");
            Assert.Equal("Steam Not Connected.", Services.Text("GlobalScores"));
            Assert.Equal("Steam Not Connected.", Services.Text("FriendScores"));
        }
        finally
        {
            // Steam is started again in finally because every test's setup only resets Steam stats
            // while SteamClient.IsValid holds.
            SteamClient.Init(0u);
        }
    }
}

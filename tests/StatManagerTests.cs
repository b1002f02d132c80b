/*
 * Checks that a stat set directly on Steam becomes the game's starting count after a restart: one
 * more give must then yield 6, both locally and on Steam.
 */
using Steamworks;
using UnityEngine;
using Xunit;

public class StatManagerTests : GameTest
{
    [Fact]
    public void CountsGoOnFromSteamAfterARestart()
    {
        Start(0, "wait 0.1");
        SteamUserStats.SetStat("itemGives", 5);
        SteamUserStats.StoreStats();
        Relaunch();
        Start(0, "wait 0.1");
        StatManager.instance.incrementStatGive();
        StatManager.instance.SavePlayerStats();
        Assert.Equal(6, PlayerPrefs.GetInt("s_Gives"));
        Assert.Equal(6, SteamUserStats.GetStatInt("itemGives"));
    }
}

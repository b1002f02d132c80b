/*
 * Tests for ButtonManager: switching the title screen between story and remix mode, and how the
 * endless level count drives achievements and the stored best.
 */
using UnityEngine;
using Xunit;

public class ButtonManagerTests : GameTest
{
    [Fact]
    public void SwitchModeReloadsTheTitleInRemixAndBack()
    {
        PlayerPrefs.SetInt("MaxLevel", 8);
        // MaxLevel 8 makes the remix box show on the title screen. RM3 set to 1 is what makes
        // crown 3 full while crown 1 stays empty.
        PlayerPrefs.SetInt("RM3", 1);
        Start(0, "wait 1");
        Assert.True(Shown("RemixBox"));
        Assert.False(Shown("StoryBox"));

        // Each switch reloads the title scene. Waiting 3 s lets the reload finish before the music
        // clip and the boxes are checked.
        Run("send ButtonManager SwitchModeButton\nwait 3");
        Assert.Equal(1, PlayerPrefs.GetInt("RemixActive"));
        Assert.Equal("Menu Remix", AudioManager.instance.music.clip.name);
        Assert.True(Shown("StoryBox"));
        Assert.True(Shown("RemixCrown1"));
        Assert.Equal("Crown Full", Find("RemixCrown3").GetComponent<SpriteRenderer>().sprite.name);
        Assert.Equal("Crown Empty", Find("RemixCrown1").GetComponent<SpriteRenderer>().sprite.name);

        Run("send ButtonManager SwitchModeButton\nwait 3");
        Assert.Equal(0, PlayerPrefs.GetInt("RemixActive"));
        Assert.Equal("Menu", AudioManager.instance.music.clip.name);
        Assert.False(Shown("RemixCrown1"));
    }

    [Fact]
    public void EndlessCountAchievementsNeedANewBest()
    {
        PlayerPrefs.SetInt("EndlessMode", 1);
        PlayerPrefs.SetInt("EndlessLevelCount", 3);
        PlayerPrefs.SetInt("EndlessCountHighScore", 5);
        Start(1, "wait 0.1");
        // Each NextLevel raises EndlessLevelCount by one, from 4 up to 20. Achievement 12 must
        // unlock exactly when the count reaches 10, achievement 13 exactly at 20, and achievement
        // 11 must stay locked throughout.
        for (int count = 4; count <= 20; count++)
        {
            Run("send ButtonManager NextLevel\nwait 0.05");
            Assert.Equal(count, PlayerPrefs.GetInt("EndlessLevelCount"));
            Assert.False(Play.Achieved(11));
            Assert.Equal(count >= 10, Play.Achieved(12));
            Assert.Equal(count >= 20, Play.Achieved(13));
        }
        // The stored best follows the count past its starting value of 5. Meanwhile Level only
        // ever takes values from 1 to 8.
        Assert.Equal(20, PlayerPrefs.GetInt("EndlessCountHighScore"));
        Assert.InRange(PlayerPrefs.GetInt("Level"), 1, 8);
    }
}

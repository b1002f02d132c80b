using UnityEngine;
using Xunit;

public class ButtonManagerTests : GameTest
{
    [Fact]
    public void SwitchModeReloadsTheTitleInRemixAndBack()
    {
        PlayerPrefs.SetInt("MaxLevel", 8);
        PlayerPrefs.SetInt("RM3", 1);
        Start(0, "wait 1");
        Assert.True(Shown("RemixBox"));
        Assert.False(Shown("StoryBox"));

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
}

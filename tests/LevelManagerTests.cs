using UnityEngine;
using Xunit;

public class LevelManagerTests : GameTest
{
    [Fact]
    public void RandomLevelsAreOneToSeven()
    {
        Start(0);
        for (int seed = 0; seed < 24; seed++)
        {
            Random.InitState(seed);
            LevelManager.instance.WaitLoadRandomLevel(0f);
            Run("wait 0.05");
            int level = PlayerPrefs.GetInt("Level");
            Assert.InRange(level, 1, 7);
        }
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SavedLevelsAreCappedAtEight()
    {
        PlayerPrefs.SetInt("Level", 12);
        PlayerPrefs.SetInt("MaxLevel", 11);
        Start(1, "wait 0.1");
        Assert.Equal(8, PlayerPrefs.GetInt("Level"));
        Assert.Equal(8, PlayerPrefs.GetInt("MaxLevel"));
        Assert.True(Shown("Level8"));
        LevelManager.instance.LoadLevel(9);
        Assert.Equal(8, PlayerPrefs.GetInt("Level"));
    }

    [Fact]
    public void LevelCompleteAdvancesOnlyFromTheFurthestLevel()
    {
        PlayerPrefs.SetInt("Level", 3);
        PlayerPrefs.SetInt("MaxLevel", 5);
        Start(1);
        LevelManager.instance.LevelComplete();
        Assert.Equal(5, PlayerPrefs.GetInt("MaxLevel"));
        Run("send LevelManager LoadLevel 5\nwait 0.1");
        LevelManager.instance.LevelComplete();
        Assert.Equal(6, PlayerPrefs.GetInt("MaxLevel"));
        PlayerPrefs.SetInt("MaxLevel", 8);
        Run("send LevelManager LoadLevel 8\nwait 0.1");
        LevelManager.instance.LevelComplete();
        Assert.Equal(8, PlayerPrefs.GetInt("MaxLevel"));
    }
}

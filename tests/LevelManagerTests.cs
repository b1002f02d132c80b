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
}

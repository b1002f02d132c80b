/*
 * Checks LevelManager's level bounds: random picks, saved values above eight, and when finishing a
 * level raises MaxLevel. Each test reads the outcome back from the Level and MaxLevel prefs.
 */
using UnityEngine;
using Xunit;

public class LevelManagerTests : GameTest
{
    [Fact]
    public void RandomLevelsAreOneToEight()
    {
        Start(0);
        bool[] last = new bool[2];
        // Forty seeds alternate between the delayed and the direct random load. last records, for
        // each path, whether level 8 was ever drawn, so both paths must reach the top of the
        // range.
        for (int seed = 0; seed < 40; seed++)
        {
            Random.InitState(seed);
            if (seed % 2 == 0)
            {
                LevelManager.instance.WaitLoadRandomLevel(0f);
            }
            else
            {
                LevelManager.instance.LoadRandomLevel();
            }
            Run("wait 0.05");
            int level = PlayerPrefs.GetInt("Level");
            Assert.InRange(level, 1, 8);
            last[seed % 2] |= level == 8;
        }
        Assert.Equal(new[] { true, true }, last);
        // The random loads leave the level scene, build index 1, active.
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    [Fact]
    public void SavedLevelsAreCappedAtEight()
    {
        // Stored values of 12 and 11 are pulled back to 8 on load, and a request for level 9
        // leaves Level at 8.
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
        // MaxLevel rises only when the current level equals it. Level 3 of 5 leaves 5, level 5 of
        // 5 gives 6, and level 8 of 8 stays 8.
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

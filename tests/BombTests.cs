/*
 * Checks that the boss dynamite gets a longer fuse on difficulty 0 than on difficulty 1 in level
 * 8.
 */
using UnityEngine;
using Xunit;

public class BombTests : GameTest
{
    [Fact]
    public void FuseIsLongerOnEasy()
    {
        PlayerPrefs.SetInt("Level", 8);
        float[] fuse = new float[2];
        for (int d = 0; d < 2; d++)
        {
            PlayerPrefs.SetInt("Difficulty", d);
            Start(1, "wait 0.1");
            // Setting bossStage to 2 before BossTrigger makes the trigger create the Dynamite
            // object that is read below.
            GameManager.instance.bossStage = 2;
            GameManager.instance.BossTrigger();
            Run("wait 0.1");
            fuse[d] = Find("Dynamite").GetComponent<Bomb>().totalTime;
        }
        // The difficulty 0 fuse is 1.25 times the difficulty 1 fuse (112.5 against 90).
        Assert.Equal(new[] { 112.5f, 90f }, fuse);
    }
}

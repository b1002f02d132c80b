/*
 * Tests for the stomach acid in level 8, started from scene 1. They measure how far the acid rises
 * in one second at each difficulty, and how touching it affects the hand and the lives.
 */
using UnityEngine;
using Xunit;

public class AcidTests : GameTest
{
    [Fact]
    public void RiseSpeedFollowsDifficulty()
    {
        // PlayerPrefs are not cleared inside the loop, so Level stays at 8 while only Difficulty
        // changes for each restart of scene 1.
        PlayerPrefs.SetInt("Level", 8);
        float[] rise = new float[3];
        for (int d = 0; d < 3; d++)
        {
            PlayerPrefs.SetInt("Difficulty", d);
            Start(1, "wait 0.1");
            Transform acid = Find("StomachAcid").transform;
            float y = acid.position.y;
            acid.GetComponent<Acid>().StartRising();
            Run("wait 1");
            rise[d] = acid.position.y - y;
        }
        // One second of rising should cover 0.5, 1 and 1.5 units at difficulty 0, 1 and 2, each
        // within 0.05.
        Assert.Equal(0.5f, rise[0], 0.05f);
        Assert.Equal(1f, rise[1], 0.05f);
        Assert.Equal(1.5f, rise[2], 0.05f);
    }

    [Fact]
    public void StillAcidOnlyPushesAndRisingAcidHurtsOncePerDelay()
    {
        PlayerPrefs.SetInt("Level", 8);
        Start(1, "wait 4");
        Rigidbody2D hand = GrabHander.instance.rb;
        float v = hand.linearVelocity.y;
        // While the acid is still, a touch takes no life but raises the hand's upward velocity by
        // more than 20.
        Run("touch PlayerHand StomachAcid\nwait 0.5");
        Assert.Equal(3, GameManager.instance.life);
        Assert.True(hand.linearVelocity.y > v + 20f);
        // Once the acid is rising, a touch takes one life by 0.5 s. The further 0.7 s, 1.2 s in
        // total, takes exactly one more.
        Find("StomachAcid").GetComponent<Acid>().StartRising();
        Run("wait 0.5");
        Assert.Equal(2, GameManager.instance.life);
        Run("wait 0.7");
        Assert.Equal(1, GameManager.instance.life);

        // After the last life the acid keeps hurting: no life is taken below 0.
        Run("wait 3");
        Assert.Equal(0, GameManager.instance.life);
        // At 0 lives the counter must show the sprite stored in lives[0].
        Assert.Same(GameManager.instance.lives[0], GameManager.instance.lifeCounter.sprite);
    }
}

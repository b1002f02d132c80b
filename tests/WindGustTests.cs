/*
 * Checks that the boss wind gust pushes the player's hand by an amount scaled by difficulty, and
 * that the gust later reverses direction.
 */
using UnityEngine;
using Xunit;

public class WindGustTests : GameTest
{
    [Fact]
    public void GustPushesByDifficultyAndTurnsEveryFlipTime()
    {
        PlayerPrefs.SetInt("Level", 8);
        PlayerPrefs.SetInt("Difficulty", 2);
        Start(1, "wait 4");
        GameManager.instance.bossStage = 1;
        GameManager.instance.BossTrigger();
        Rigidbody2D hand = GrabHander.instance.rb;
        float v = hand.linearVelocity.y;
        // Strength 50 × 1.2 on hard, down the gust, for 50 fixed steps of 0.02 s.
        Run("touch PlayerHand WindGusts\nwait 1");
        Assert.Equal(v - 60f, hand.linearVelocity.y, 1.5f);
        Run("wait 3.5");
        v = hand.linearVelocity.y;
        Run("wait 1");
        // About 3.5 seconds later the gust has turned, so the same 60 is now added upward, and the
        // particles' speed modifier of -1 shows the flip.
        Assert.Equal(v + 60f, hand.linearVelocity.y, 1.5f);
        Assert.Equal(-1f, Find("WindParticles").GetComponent<ParticleSystem>().velocityOverLifetime.speedModifier);
    }
}

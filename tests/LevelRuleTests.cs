/*
 * Checks the level rules one component at a time. The classes cover which items hands may request,
 * the win check and boss stages, how a request hand or the pot takes items, the grab modes,
 * endless scoring, the hand clocks and the god hand's return order. Each test starts a scene, then
 * either edits component fields directly or scripts contacts and input, and asserts on the
 * resulting fields, objects and prefs.
 */
using System.Collections.Generic;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class NeedLogicTests : GameTest
{
    [Fact]
    public void RequestsSkipReservedItemsAndNeverShareAnIndex()
    {
        // Easy difficulty gives 90 s clocks, so no hand times out during the 25 s sampled below.
        PlayerPrefs.SetInt("Difficulty", 0);
        Start(1, "wait 1");
        Item[] items = Play.Items().Select(g => g.GetComponent<Item>()).ToArray();
        // Each of four items gets one excluding flag, which leaves items[4] and items[5] as the
        // only ones a hand may ask for.
        items[0].menuItem = true;
        items[1].staticItem = true;
        items[2].isDuck = true;
        items[3].isLamp = true;
        NeedLogic nl = GameManager.instance.needLogic;
        HashSet<int> asked = new HashSet<int>();
        // 250 samples taken 0.1 s apart. At every sample the open requests other than -1 must be
        // distinct, and over the whole run the requested set must equal exactly the two free
        // indices.
        for (int i = 0; i < 250; i++)
        {
            Run("wait 0.1");
            int[] needs = new[] { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3 }.Where(n => n != -1).ToArray();
            Assert.Equal(needs.Length, needs.Distinct().Count());
            asked.UnionWith(needs);
        }
        Assert.Equal(new[] { items[4].itemIndex, items[5].itemIndex }.OrderBy(n => n), asked.OrderBy(n => n));
    }

    [Fact]
    public void EmptyBoardWinsButAdvancesTheBossOnLevelEight()
    {
        Start(1, "wait 1");
        NeedLogic nl = GameManager.instance.needLogic;
        // While requestable items remain, the win check does not end the game.
        nl.CheckIfWon();
        Assert.False(GameManager.instance.gameEnded);
        // Marking every item static leaves nothing to request, which counts as a win with the
        // thumbs up.
        foreach (GameObject g in Play.Items())
        {
            g.GetComponent<Item>().staticItem = true;
        }
        nl.CheckIfWon();
        Assert.True(GameManager.instance.gameEnded);
        Assert.True(Shown("ThumbsUp"));

        Run("send LevelManager LoadLevel 8\nwait 0.5");
        // Loading level 8 replaces GameManager, so needLogic is fetched again.
        nl = GameManager.instance.needLogic;
        foreach (GameObject g in Play.Items())
        {
            g.GetComponent<Item>().staticItem = true;
        }
        // On level 8 an empty board at boss stage 1 moves to stage 2 and shows the dynamite hand
        // instead of ending. At stage 4 it leads to scene 3 within 6 s.
        GameManager.instance.bossStage = 1;
        nl.CheckIfWon();
        Assert.Equal(2, GameManager.instance.bossStage);
        Assert.True(Shown("DynamiteHand"));
        Assert.False(GameManager.instance.gameEnded);
        GameManager.instance.bossStage = 4;
        nl.CheckIfWon();
        Run("wait 6");
        Assert.Equal(3, SceneManager.GetActiveScene().buildIndex);
    }
}

public class NeedGrabberLogicTests : GameTest
{
    [Fact]
    public void HandIgnoresOtherItemsAndCountsItsOwnOnce()
    {
        Start(1);
        NeedLogic nl = GameManager.instance.needLogic;
        Assert.True(Play.Until(() => nl.itemNeedIndex1 != -1, 12f));
        GameObject wrong = Play.Items().First(g => g.GetComponent<Item>().itemIndex != nl.itemNeedIndex1);
        // A wrong item touching the hand keeps its Grabbable tag, gets no NeedGrabberLogic parent
        // and leaves the remaining count at 6.
        Run($"touch {wrong.name} RequestHand1\nwait 0.1");
        Assert.Equal("Grabbable", wrong.tag);
        Assert.Null(wrong.transform.parent.GetComponent<NeedGrabberLogic>());
        Assert.Equal(6, GameManager.instance.remainingItemsCount);

        GameObject right = Find(Play.Named(nl.itemNeedIndex1));
        // The asked-for item is parented to the hand, lowers the count to 5 and counts one give.
        // It also clears the hand's need to -1 and retracts the hand.
        Run($"touch {right.name} RequestHand1\nwait 0.2");
        Assert.Equal(Find("RequestHand1").transform, right.transform.parent);
        Assert.Equal(5, GameManager.instance.remainingItemsCount);
        Assert.Equal(1, SteamUserStats.GetStatInt("itemGives"));
        Assert.Equal(-1, nl.itemNeedIndex1);
        Assert.Equal(NeedLogic.HandStates.Retracted, nl.Hand1State);
    }

    [Fact]
    public void PotThrowsAHeldWrongItemAwayOnce()
    {
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("MaxLevel", 2);
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        NeedLogic nl = GameManager.instance.needLogic;
        Assert.True(Play.Until(() => nl.potNeedIndex != -1, 5f));
        GameObject wrong = Play.Items().First(g => g.GetComponent<Item>().itemIndex != nl.potNeedIndex);
        // The item is grabbed first to show that the pot also takes it out of the hand.
        Run($"touch PlayerHand {wrong.name}\nclick\nwait 0.1\ntouch {wrong.name} Pot\nwait 0.1");
        Assert.Null(GrabHander.instance.held);
        Assert.Equal(-60f, wrong.transform.position.y);
        // Leaving and re-entering the pot must not list the item as fallen twice, and the
        // remaining count ends at 5.
        Run($"untouch {wrong.name} Pot\nwait 0.1\ntouch {wrong.name} Pot\nwait 0.1");
        Assert.Single(GodHandLogic.instance.FallenItems, wrong);
        Assert.Equal(5, GameManager.instance.remainingItemsCount);
    }
}

public class GrabHanderTests : GameTest
{
    [Fact]
    public void HoldModeDropsWhenTheButtonIsReleased()
    {
        // With HoldToHold set, an item stays in the hand only while the button is down.
        PlayerPrefs.SetInt("HoldToHold", 1);
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        GameObject item = Play.Items()[0];
        Run($"touch PlayerHand {item.name}\ndown\nwait 0.5");
        Assert.Equal(item, GrabHander.instance.held);
        Run("up\nwait 0.1");
        Assert.Null(GrabHander.instance.held);

        // A press of the controller's Interact alone switches to the controller; the item is still blocked.
        Run($"untouch PlayerHand {item.name}\nwait 0.6\ntouch PlayerHand {item.name}\naction Interact");
        Assert.True(GrabHander.instance.controllerMode);
        Assert.Null(GrabHander.instance.held);
        Assert.False(item.GetComponent<Item>().grabbable);
        // After a 1 s wait the block has passed: holding Interact grabs and releasing it drops, as
        // the mouse button did.
        Run($"wait 1\nuntouch PlayerHand {item.name}\nwait 0.05\ntouch PlayerHand {item.name}\nhold Interact\nwait 0.3");
        Assert.Equal(item, GrabHander.instance.held);
        Run("release Interact\nwait 0.1");
        Assert.Null(GrabHander.instance.held);
    }

    [Fact]
    public void HeldSliderLocksTheHandUpDownAndIgnoresItems()
    {
        PlayerPrefs.SetInt("MenuReturnFromGame", 1);
        Start(0, "wait 2\nmouse 960 540\nwait 1");
        Transform hand = GrabHander.instance.transform;
        Vector3 at = hand.position;
        // Grabbing the slider locks the hand to the vertical axis. x stays within 0.1 while y
        // follows the cursor down by more than 2, and collisions between layers 9 and 10 and
        // between 9 and 14 are ignored.
        Run("touch PlayerHand MasterSlider\nclick\nmouse 1500 200\nwait 1");
        Assert.True(GrabHander.instance.verticalMoveOnly);
        Assert.True(System.Math.Abs(at.x - hand.position.x) < 0.1f);
        Assert.True(hand.position.y < at.y - 2f);
        Assert.True(Physics2D.GetIgnoreLayerCollision(9, 10) && Physics2D.GetIgnoreLayerCollision(9, 14));
        Run("click\nwait 0.1");
        Assert.False(GrabHander.instance.verticalMoveOnly);
        // Documented: after a menu item the ignores stay on.
        Assert.True(Physics2D.GetIgnoreLayerCollision(9, 10));
    }

    [Fact]
    public void HeldToggleLocksTheHandSideways()
    {
        PlayerPrefs.SetInt("MenuReturnFromGame", 1);
        Start(0, "wait 2\nmouse 960 540\nwait 1");
        Transform hand = GrabHander.instance.transform;
        Vector3 at = hand.position;
        // A toggle is the mirror case: y stays within 0.1 while x follows the cursor left by more
        // than 2.
        Run("touch PlayerHand VFXToggle\nclick\nmouse 400 900\nwait 1");
        Assert.True(GrabHander.instance.horizontalMoveOnly);
        Assert.True(System.Math.Abs(at.y - hand.position.y) < 0.1f);
        Assert.True(hand.position.x < at.x - 2f);
    }

    [Fact]
    public void StuckItemFreezesTheHandUntilLetGo()
    {
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        Item item = Play.Items()[0].GetComponent<Item>();
        // The item is put into its stuck state directly before the grab.
        item.isStuck = true;
        item.Stuck();
        Transform hand = GrabHander.instance.transform;
        Vector3 at = hand.position;
        Run($"touch PlayerHand {item.name}\nclick\nmouse 1500 900\nwait 1");
        // Holding a stuck item freezes the hand in place while the cursor moves to 1500, 900.
        Assert.True(GrabHander.instance.frozen);
        Assert.True(Vector3.Distance(at, hand.position) < 0.1f);
        // Letting go unfreezes the hand, which then moves toward the cursor, and the item keeps
        // all its Rigidbody2D constraints.
        Run("click\nwait 1");
        Assert.False(GrabHander.instance.frozen);
        Assert.Equal(RigidbodyConstraints2D.FreezeAll, item.GetComponent<Rigidbody2D>().constraints);
        Assert.True(hand.position.x > at.x + 2f);
    }
}

public class EndlessLogicTests : GameTest
{
    [Fact]
    public void ScoreIsTenPerSecondLeftAndOnlyABetterScoreIsSaved()
    {
        PlayerPrefs.SetInt("EndlessMode", 1);
        PlayerPrefs.SetInt("HighScore", 50);
        Start(1, "wait 0.1");
        EndlessLogic endless = EndlessLogic.INSTANCE;
        // The score is 10 points per second, rounded: 3.46 s is 34.6, which gives 35.
        endless.AddScore(3.46f);
        Assert.Equal(35, PlayerPrefs.GetInt("EndlessScore"));
        // 1.26 s adds 12.6, rounded to 13, for a total of 48. That is still below the stored 50,
        // so HighScore and the pause label keep 50.
        endless.AddScore(1.26f);
        Assert.Equal(48, PlayerPrefs.GetInt("EndlessScore"));
        Assert.Equal(50, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal("50", Find("PauseHighScoreValue").GetComponent<TMPro.TMP_Text>().text);
        // 0.3 s adds 3, which makes 51 and beats 50, so HighScore is saved and the end-screen
        // label shows 51.
        endless.AddScore(0.3f);
        Assert.Equal(51, PlayerPrefs.GetInt("HighScore"));
        Assert.Equal("51", Find("EndHighScoreValue").GetComponent<TMPro.TMP_Text>().text);
        // ScoreValue is checked only after 1.1 s, by which time it shows 51.
        Run("wait 1.1");
        Assert.Equal("51", Find("ScoreValue").GetComponent<TMPro.TMP_Text>().text);
    }
}

public class TimerTests : GameTest
{
    /// <summary>
    /// Total time of the first hand's clock for the current level.
    /// </summary>
    static float LevelTime => GameManager.instance.needLogic.timers[0].totalTime;

    [Fact]
    public void DifficultyScalesTheClockExceptInEndless()
    {
        // Easy gives 90 s and hard gives 30 s. Endless mode gives 60 s even though Difficulty is
        // still set to hard.
        PlayerPrefs.SetInt("Difficulty", 0);
        Start(1, "wait 0.1");
        Assert.Equal(90f, LevelTime);
        PlayerPrefs.SetInt("Difficulty", 2);
        Start(1, "wait 0.1");
        Assert.Equal(30f, LevelTime);
        // GameManager zeroes EndlessScore at level start, before the timers read it.
        PlayerPrefs.SetInt("EndlessMode", 1);
        Start(1, "wait 0.1");
        Assert.Equal(60f, LevelTime);
    }

    [Fact]
    public void TimeoutRetractsThatHandForOneLife()
    {
        PlayerPrefs.SetInt("Difficulty", 2);
        Start(1);
        NeedLogic nl = GameManager.instance.needLogic;
        // With 30 s clocks on hard, the first timeout is polled for up to 45 s and costs exactly
        // one life.
        Assert.True(Play.Until(() => GameManager.instance.life < 3, 45f));
        Assert.Equal(2, GameManager.instance.life);
        // The timed-out hand is the one whose clock stopped. Its elapsed time resets to 0, its
        // need to -1 and its state to Retracted, and all three arrays are indexed by the same hand
        // number.
        int hand = nl.timers.FindIndex(t => !t.ticking);
        Assert.InRange(hand, 0, 2);
        Assert.Equal(0f, nl.timers[hand].elapsedTime);
        Assert.Equal(-1, new[] { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3 }[hand]);
        Assert.Equal(NeedLogic.HandStates.Retracted, new[] { nl.Hand1State, nl.Hand2State, nl.Hand3State }[hand]);
    }

    [Fact]
    public void DeliveryBeforeTheClockStartsKeepsItStopped()
    {
        Start(1);
        NeedLogic nl = GameManager.instance.needLogic;
        Assert.True(Play.Until(() => nl.itemNeedIndex1 != -1 || nl.itemNeedIndex2 != -1 || nl.itemNeedIndex3 != -1, 10f));
        // hand is the first hand with an open request; adding 1 turns it into the RequestHand
        // object name.
        int hand = new[] { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3 }.ToList().FindIndex(i => i != -1);
        int need = new[] { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3 }[hand];
        Run($"touch {Play.Named(need)} RequestHand{hand + 1}\nwait 1.5");
        // 1.5 s after the delivery, that hand's clock is still stopped.
        Assert.False(nl.timers[hand].ticking);
    }

    [Fact]
    public void BoiledKettleEndsLevelTwoWithoutTakingALife()
    {
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("MaxLevel", 2);
        PlayerPrefs.SetInt("Difficulty", 2);
        // Level 2 on hard: the game has not ended at 44 s but has by 47 s, with the thumbs down
        // and all three lives kept.
        Start(1, "wait 44");
        Assert.False(GameManager.instance.gameEnded);
        Run("wait 3");
        Assert.True(GameManager.instance.gameEnded);
        Assert.True(Shown("ThumbsDown"));
        Assert.Equal(3, GameManager.instance.life);
    }
}

public class GodHandLogicTests : GameTest
{
    [Fact]
    public void ReturnPrefersWhatAHandOrTheLavaLampNeeds()
    {
        PlayerPrefs.SetInt("Level", 7);
        PlayerPrefs.SetInt("MaxLevel", 7);
        Start(1, "wait 3");
        GodHandLogic god = GodHandLogic.instance;
        NeedLogic nl = GameManager.instance.needLogic;
        GameObject[] items = Play.Items();
        // Both items are touched to the god hand in one step, and items[0], touched first, is the
        // one expected back.
        Run($"touch {items[0].name} GodHand\ntouch {items[1].name} GodHand\nwait 0.05");
        Assert.Equal(items[0], god.GetItemToReturn());

        // Waits until both items have returned and all three hands have requests, so that the next
        // choice is between needed and free items.
        Assert.True(Play.Until(() => god.FallenItems.Count == 0 && nl.itemNeedIndex1 != -1 && nl.itemNeedIndex2 != -1 && nl.itemNeedIndex3 != -1, 20f));
        int[] needs = { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3 };
        GameObject candle = Find("Candle(Clone)");
        Assert.DoesNotContain(21, needs);
        GameObject free = items.First(g => g != candle && !needs.Contains(g.GetComponent<Item>().itemIndex));
        GameObject asked = Find(Play.Named(nl.itemNeedIndex2));
        Run($"untouch {items[0].name} GodHand\nuntouch {items[1].name} GodHand\nwait 0.05");
        // Even though they fell in this order, the item hand 2 asks for is returned ahead of the
        // two that fell before it.
        Run($"touch {free.name} GodHand\ntouch {candle.name} GodHand\ntouch {asked.name} GodHand\nwait 0.05");
        Assert.Equal(new[] { free, candle, asked }, god.FallenItems);
        Assert.Equal(asked, god.GetItemToReturn());
        // With the lava lamp active, the candle takes priority over a hand's request.
        GameManager.instance.lavaLamp.SetActive(true);
        Assert.Equal(candle, god.GetItemToReturn());
    }
}

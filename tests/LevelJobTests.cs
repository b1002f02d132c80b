/*
 * Plays levels end to end through scripted input. Each test writes PlayerPrefs, starts a scene
 * with a command script, drives it with further Run commands, and then checks game state, UI
 * objects and Steam stats. The static Play helpers do the shared work: they find spawned items by
 * request index, poll for a condition in 0.1 s game waits, serve every open request until the
 * level ends, and read achievement and sprite state. Most tests write their prefs before calling
 * Start.
 */
using System;
using System.Linq;
using Steamworks;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// What the level tests read: items by request index, waits for a state, Steam state.
/// </summary>
static class Play
{
    public static GameObject[] Items()
    {
        // Only objects whose name ends in "(Clone)" count. Instantiated copies are returned, and
        // objects placed directly in the scene are left out whatever their tag.
        return GameObject.FindGameObjectsWithTag("Grabbable").Where(g => g.name.EndsWith("(Clone)")).ToArray();
    }

    public static string Named(int index)
    {
        // First throws if no spawned item carries that index, which fails a test whose request
        // names an item that is gone. DeliverAll uses FirstOrDefault instead so that it can skip
        // that case.
        return Items().First(g => g.GetComponent<Item>().itemIndex == index).name;
    }

    public static bool Until(Func<bool> done, float seconds)
    {
        // Polls in 0.1 s steps of game time and checks done before each wait. Because t is a float
        // sum, 10f gives about 100 waits. The final done() call reports the state after the last
        // wait.
        for (float t = 0f; t < seconds && !done(); t += 0.1f)
        {
            // Any text returned by the command runner fails the test at once instead of letting
            // the poll run on.
            Assert.Equal("", Program.Run("wait 0.1"));
        }
        return done();
    }

    /// <summary>
    /// Hands each request its item (the pot on level 2) until the level ends.
    /// </summary>
    public static void DeliverAll()
    {
        NeedLogic nl = GameManager.instance.needLogic;
        // Capped at 200 passes of at least 0.3 s each, so a level that never ends stops the loop
        // instead of hanging the test.
        for (int n = 0; n < 200 && !GameManager.instance.gameEnded; n++)
        {
            // Slot 3 is the pot. Its state is fixed at Waiting, so only its need index and whether
            // the item exists decide if it is served.
            int[] needs = { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3, nl.potNeedIndex };
            NeedLogic.HandStates[] states = { nl.Hand1State, nl.Hand2State, nl.Hand3State, NeedLogic.HandStates.Waiting };
            for (int k = 0; k < 4; k++)
            {
                // The lookup runs before the -1 check. A missing item gives null and the slot is
                // skipped for this pass.
                string item = Items().FirstOrDefault(g => g.GetComponent<Item>().itemIndex == needs[k])?.name;
                if (needs[k] != -1 && states[k] != NeedLogic.HandStates.Retracted && item != null)
                {
                    // Slots 0 to 2 map to RequestHand1 to RequestHand3, and slot 3 goes to the
                    // object named Pot.
                    string to = k < 3 ? "RequestHand" + (k + 1) : "Pot";
                    // The touch and the 0.05 s wait are checked as one assertion, so both must
                    // return nothing.
                    Assert.Equal("", Program.Run($"touch {item} {to}") + Program.Run("wait 0.05"));
                    // If the item still exists after delivery, its contact is ended so that a
                    // later pass can touch it again as a new contact.
                    if (Scenes.Find(item) != null)
                    {
                        Program.Run($"untouch {item} {to}");
                    }
                }
            }
            Assert.Equal("", Program.Run("wait 0.3"));
        }
    }

    public static bool Achieved(int index)
    {
        // The id is zero-padded to two digits: index 3 reads ACH_03 and index 4 reads ACH_04.
        return new Steamworks.Data.Achievement("ACH_" + index.ToString("00")).State;
    }

    public static string Sprite(string name)
    {
        // Throws if the object is absent or has no SpriteRenderer.
        return Scenes.Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }
}

public class LevelJobTests : GameTest
{
    /// <summary>
    /// Re-read on each use, because retrying or loading a level replaces GameManager.instance.
    /// </summary>
    static NeedLogic Needs => GameManager.instance.needLogic;

    static int Scene => SceneManager.GetActiveScene().buildIndex;

    [Fact]
    public void HandsTakeWhatTheyAskForAndTimeoutsEndTheGame()
    {
        // Hard difficulty gives 30 s hand clocks, so timeouts fall inside the 35 s polls below.
        // The test follows one delivery, then a lost life, then the game over.
        PlayerPrefs.SetInt("Difficulty", 2);
        Start(1, "wait 4\nmouse 960 540");
        // Level 1 is expected to spawn six grabbable clones.
        Assert.Equal(6, Play.Items().Length);
        Assert.True(Play.Until(() => Needs.itemNeedIndex1 != -1, 10f));
        string wanted = Play.Named(Needs.itemNeedIndex1);
        Assert.Equal(Play.Sprite(wanted), Play.Sprite("WantSprite1"));
        // By 1.1 s after hand 1's first request shows, its clock is running.
        Run("wait 1.1");
        Assert.True(Needs.timers[0].ticking);

        // The click grabs, then the cursor moves away, so the item is carried in the hand before
        // it is delivered.
        Run($"touch PlayerHand {wanted}\nclick\nmouse 1500 800\nwait 0.5");
        Assert.Equal(wanted, GrabHander.instance.held.name);
        // Delivery removes the item from the scene, clears the held slot and counts one give.
        Run($"touch {wanted} RequestHand1\nwait 1.5");
        Assert.Null(Find(wanted));
        Assert.Null(GrabHander.instance.held);
        Assert.Equal(1, SteamUserStats.GetStatInt("itemGives"));

        // With no further deliveries a hand times out, which costs one of three lives and changes
        // the counter sprite to Lives2.
        Assert.True(Play.Until(() => GameManager.instance.life < 3, 35f));
        Assert.Equal("Lives2", Play.Sprite("LifeCounter"));
        // The remaining timeouts bring life to 0 and end the game on the losing popup.
        Assert.True(Play.Until(() => GameManager.instance.gameEnded, 35f));
        Run("wait 0.5");
        Assert.Equal(0, GameManager.instance.life);
        // A loss offers retry only, with neither the thumbs up nor the next-level choice.
        Assert.True(Shown("EndGamePopup") && Shown("ThumbsDown") && Shown("RetryChoice"));
        Assert.False(Shown("ThumbsUp") || Shown("NextChoice"));
    }

    [Fact]
    public void PotLevelWonSavesProgressAndNextLevelLoads()
    {
        // Level 2 with MaxLevel 2 makes it the furthest level, so winning it should raise MaxLevel
        // to 3.
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("MaxLevel", 2);
        Start(1);
        Assert.True(Play.Until(() => Needs.potNeedIndex != -1, 7f));
        Assert.Equal(Play.Sprite(Play.Named(Needs.potNeedIndex)), Play.Sprite("PotWant"));
        GameObject wrong = Play.Items().First(g => g.GetComponent<Item>().itemIndex != Needs.potNeedIndex);
        // A wrong item dropped into the pot is expected at y = -60, and achievement 3 is unlocked.
        Run($"touch {wrong.name} Pot\nwait 0.1\nuntouch {wrong.name} Pot");
        Assert.Equal(-60f, wrong.transform.position.y);
        Assert.True(Play.Achieved(3));

        Play.DeliverAll();
        Run("wait 0.5");
        Assert.True(Shown("EndGamePopup") && Shown("ThumbsUp") && Shown("NextChoice"));
        Assert.False(Shown("ThumbsDown"));
        Assert.Equal(3, PlayerPrefs.GetInt("MaxLevel"));

        // NextLevel loads level 3. The 6 s wait covers the transition before its scene objects and
        // music are checked.
        Run("send ButtonManager NextLevel\nwait 6");
        Assert.Equal(3, PlayerPrefs.GetInt("Level"));
        Assert.True(Shown("Level3") && Shown("Water"));
        Assert.Equal("Level 3", AudioManager.instance.music.clip.name);
    }

    [Fact]
    public void AfterLevelEightTheEndingPlaysThenTheTitle()
    {
        PlayerPrefs.SetInt("Level", 8);
        PlayerPrefs.SetInt("MaxLevel", 8);
        // NextLevel from level 8 goes to scene 3 with the Ending music rather than a ninth level,
        // and Level stays 8.
        Start(1, "wait 3\nsend ButtonManager NextLevel\nwait 6");
        Assert.Equal(3, Scene);
        Assert.Equal("Ending", AudioManager.instance.music.clip.name);
        Assert.Equal(8, PlayerPrefs.GetInt("Level"));
        // After 21 more seconds the scene has returned to build index 0.
        Run("wait 21");
        Assert.Equal(0, Scene);
    }

    [Fact]
    public void HandGrabsCarriesAndDropsWithMouseAndController()
    {
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        // The wolf is petted, not lifted: it keeps its own layer.
        Run("touch PlayerHand Wolf\nclick\nwait 0.2\nclick\nwait 0.1\nuntouch PlayerHand Wolf");
        Assert.Equal(10, Find("Wolf").layer);
        GameObject item = Play.Items()[0];
        Transform hand = GrabHander.instance.transform;
        // The hand-to-item offset is recorded before grabbing. The same offset within 0.01 after
        // carrying shows that the item moved rigidly with the hand.
        Vector3 offset = hand.position - item.transform.position;
        Run($"touch PlayerHand {item.name}\nclick\nmouse 1400 300\nwait 1");
        Assert.Equal(item, GrabHander.instance.held);
        Assert.Equal("Hand Closed", Play.Sprite("PlayerHand"));
        Assert.True(hand.position.x > 2f);
        Assert.True(Vector3.Distance(offset, hand.position - item.transform.position) < 0.01f);

        // A second click drops the item: the held slot is cleared, the item is unparented and the
        // open-hand sprite returns.
        Run("click\nwait 0.5");
        Assert.Null(GrabHander.instance.held);
        Assert.Null(item.transform.parent);
        Assert.Equal("Hand Open", Play.Sprite("PlayerHand"));

        float x = hand.position.x;
        // The stick moves the hand left for 0.5 s. Untouch then touch recreates the contact so
        // that the Interact action can grab, which shows the controller path grabs and drops like
        // the mouse.
        Run($"stick -1 0\nwait 0.5\nstick 0 0\nuntouch PlayerHand {item.name}\nwait 0.05\ntouch PlayerHand {item.name}\naction Interact\nwait 0.2");
        Assert.True(hand.position.x < x - 1f);
        Assert.Equal(item, GrabHander.instance.held);
        Run("action Interact\nwait 0.2");
        Assert.Null(GrabHander.instance.held);
    }

    [Fact]
    public void ForbiddenItemSlapsTheHandAway()
    {
        // In remix mode level 1 items show their fb object, and holding one gets the hand slapped.
        PlayerPrefs.SetInt("RemixActive", 1);
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        GameObject item = Play.Items()[0];
        Assert.True(Shown(item.GetComponent<Item>().fb.name));
        Run($"touch PlayerHand {item.name}\nclick\nwait 0.3");
        Assert.Equal(item, GrabHander.instance.held);
        // Within a second the forbidden item is knocked out of the hand and falls faster than 3
        // units/s. That counts one slap and unlocks achievement 4.
        Run("wait 1");
        Assert.Null(GrabHander.instance.held);
        Assert.True(item.GetComponent<Rigidbody2D>().linearVelocity.y < -3f);
        Assert.Equal(1, SteamUserStats.GetStatInt("slaps"));
        Assert.True(Play.Achieved(4));
    }

    [Fact]
    public void MenuItemLeavingTheMenuGoesBackToItsPlace()
    {
        // A locked level's item: its Item is disabled before it could start.
        PlayerPrefs.SetInt("MenuReturnFromGame", 1);
        Start(0, "wait 2\nmouse 960 540\nwait 1");
        GameObject item = Find("LevelItem2");
        Assert.False(item.GetComponent<Item>().enabled);
        Vector3 start = item.transform.position;
        // Carried to screen y 100 and dropped, the item ends more than 2 units below where it
        // started.
        Run("touch PlayerHand LevelItem2\nclick\nmouse 960 100\nwait 3\nclick\nwait 0.1");
        Assert.True(item.transform.position.y < start.y - 2f);
        // Touching the respawner puts the item back within 0.01 of its start.
        Run("touch LevelItem2 MenuItemRespawner\nwait 0.1\nuntouch LevelItem2 MenuItemRespawner\nwait 0.05");
        Assert.True(Vector3.Distance(start, item.transform.position) < 0.01f);
    }

    [Fact]
    public void GodHandReturnsDroppedItemsAndAnExtraDuck()
    {
        PlayerPrefs.SetInt("Level", 3);
        PlayerPrefs.SetInt("MaxLevel", 3);
        PlayerPrefs.SetInt("RemixActive", 1);
        // On remix level 3, a RubberDuck falling to the god hand is expected to bring a Duck clone
        // at y = -60, and both are listed as fallen in that order.
        Start(1, "wait 3\ntouch RubberDuck GodHand\nwait 0.1\nuntouch RubberDuck GodHand");
        GodHandLogic god = GodHandLogic.instance;
        GameObject duck = Find("RubberDuck"), extra = Find("Duck(Clone)");
        Assert.Equal(new[] { duck, extra }, god.FallenItems);
        Assert.Equal(-60f, extra.transform.position.y);
        Assert.Equal(1, SteamUserStats.GetStatInt("itemDrops"));
        Vector3 spawn = Find("GodHandSpawn").transform.position;
        // Items come back one at a time to the GodHandSpawn point, the original duck first, each
        // within 8 s and 0.2 units.
        Assert.True(Play.Until(() => !god.FallenItems.Contains(duck), 8f));
        Assert.True(Vector3.Distance(spawn, duck.transform.position) < 0.2f);
        Assert.True(Play.Until(() => god.FallenItems.Count == 0, 8f));
        Assert.True(Vector3.Distance(spawn, extra.transform.position) < 0.2f);
    }

    [Fact]
    public void PauseFreezesTheLevelAndRetryStartsItAgain()
    {
        Start(1, "wait 12");
        // 12 s in, at least one hand clock is running; First throws otherwise.
        Timer timer = Needs.timers.First(t => t.ticking);
        Run("action Pause\nwait 0.1");
        float elapsed = timer.elapsedTime;
        Assert.True(Shown("PauseMenu"));
        // Pausing sets the time scale to 0 and turns on the low-pass filter. Two seconds of
        // waiting then leave elapsedTime exactly unchanged.
        Assert.Equal(0f, Time.timeScale);
        Assert.True(AudioManager.instance.lowPassFilter.enabled);
        Run("wait 2");
        Assert.Equal(elapsed, timer.elapsedTime);

        Run("action Pause\nwait 1");
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(1f, Time.timeScale);
        // After unpausing, one second of waiting advances the clock by more than 0.5 s.
        Assert.True(timer.elapsedTime > elapsed + 0.5f);

        // A nonzero endless count is planted to show that retry resets it to 0.
        PlayerPrefs.SetInt("EndlessLevelCount", 3);
        GameManager before = GameManager.instance;
        // Retry from pause builds a new GameManager, restores the time scale, hides the menu and
        // leaves all three hand clocks stopped.
        Run("action Pause\nsend GameManager RetryLevelButton\nwait 0.1");
        Assert.NotEqual(before, GameManager.instance);
        Assert.Equal(1f, Time.timeScale);
        Assert.False(Shown("PauseMenu"));
        Assert.Equal(0, PlayerPrefs.GetInt("EndlessLevelCount"));
        Assert.True(Needs.timers.All(t => !t.ticking));
    }

    [Fact]
    public void MainMenuFromPauseSavesStatsAndShowsTheMenu()
    {
        PlayerPrefs.SetInt("RemixActive", 1);
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        GameObject slapped = Play.Items()[0];
        // One item is slapped out of the hand and then dropped to the god hand, and one request is
        // served, so each saved stat should read 1.
        Run($"touch PlayerHand {slapped.name}\nclick\nwait 1.5\ntouch {slapped.name} GodHand\nwait 0.1");
        Assert.True(Play.Until(() => Needs.itemNeedIndex1 != -1, 10f));
        Run($"touch {Play.Named(Needs.itemNeedIndex1)} RequestHand1\nwait 0.1");

        // The stats and MenuReturnFromGame are already in PlayerPrefs right after MainMenuButton
        // is sent, before any wait.
        Run("action Pause\nsend GameManager MainMenuButton");
        Assert.Equal(1, PlayerPrefs.GetInt("s_Slaps"));
        Assert.Equal(1, PlayerPrefs.GetInt("s_Drops"));
        Assert.Equal(1, PlayerPrefs.GetInt("s_Gives"));
        Assert.Equal(1, PlayerPrefs.GetInt("MenuReturnFromGame"));
        Assert.Equal(1f, Time.timeScale);
        // Once the title loads, it plays the remix menu music and the hand is active without the
        // any-key prompt.
        Run("wait 2.5");
        Assert.Equal(0, Scene);
        Assert.Equal("Menu Remix", AudioManager.instance.music.clip.name);
        Assert.True(Shown("PlayerHand") && !Shown("AnyKeyPrompt"));
    }

    [Fact]
    public void EndlessRunScoresTimeLeftAndOffersNoRetry()
    {
        PlayerPrefs.SetInt("MaxLevel", 8);
        // With all eight levels unlocked, endless mode loads scene 1 with a level in 1..8 and
        // shows the score panel.
        Start(0, "wait 1\nsend ButtonManager EndlessModeButton\nwait 2.5");
        Assert.Equal(1, Scene);
        Assert.InRange(PlayerPrefs.GetInt("Level"), 1, 8);
        Assert.Equal(1, PlayerPrefs.GetInt("EndlessMode"));
        Assert.True(Shown("ScoreLabel") && Shown("ScoreValue"));

        Play.DeliverAll();
        Run("wait 1.5");
        // The win adds to EndlessScore. As the only score so far, it also becomes HighScore and
        // appears in the score label.
        int score = PlayerPrefs.GetInt("EndlessScore");
        Assert.True(score > 0);
        Assert.Equal(score.ToString(), Find("ScoreValue").GetComponent<TMPro.TMP_Text>().text);
        Assert.Equal(score, PlayerPrefs.GetInt("HighScore"));
        Assert.True(Shown("EndGamePopup") && Shown("ThumbsUp"));
        // Endless wins show the thumbs up but hide the retry box.
        Assert.False(Shown("RetryBox"));

        GameManager before = GameManager.instance;
        // NextLevel continues the run: the level count becomes 1, and a fresh GameManager that has
        // not ended takes over.
        Run("send ButtonManager NextLevel\nwait 0.5");
        Assert.Equal(1, PlayerPrefs.GetInt("EndlessLevelCount"));
        Assert.NotEqual(before, GameManager.instance);
        Assert.False(GameManager.instance.gameEnded);
    }
}

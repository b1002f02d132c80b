/*
 * Longer play-through checks of level mechanics and scene helpers: the level 2 kettle, water, the
 * space ship, gravity and camera turns, the level 8 boss fight and its dynamite, dark mode, remix
 * changes, post-processing, and the title and chapter scenes. Shared helpers serve requests until
 * a given number of items remains, poll with a hard time limit, read URP volume overrides, pick a
 * spawned item that a command can name, and turn world positions into mouse commands. Each test
 * sets prefs, starts a scene and advances it with timed Run scripts, so every asserted value
 * depends on the summed waits.
 */
using System;
using Steamworks.Data;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using Xunit;

public class MechanicsJobTests : GameTest
{
    // Hands every requested item to the hand that asks for it, once its clock runs, until `left`
    // items remain. (Delivered before the clock starts, the clock would start anyway.)
    protected static void DeliverUntil(int left)
    {
        NeedLogic nl = GameManager.instance.needLogic;
        // guard counts passes. 300 passes with 0.5 s waits bound the loop to about 150 s of play
        // before it fails with the given message.
        for (int guard = 0; GameManager.instance.remainingItemsCount > left; guard++)
        {
            Assert.True(guard < 300, "requests stopped coming");
            int[] needs = { nl.itemNeedIndex1, nl.itemNeedIndex2, nl.itemNeedIndex3 };
            // The count is rechecked for each hand, so delivery stops as soon as the target is
            // reached partway through a pass.
            for (int h = 0; h < 3 && GameManager.instance.remainingItemsCount > left; h++)
            {
                // Only hands whose clock is ticking are served, and destroyed entries in
                // ItemsMadeList are skipped by the null check.
                GameObject item = !nl.timers[h].ticking ? null : ObjectSpawner.instance.ItemsMadeList.Find(i => i != null && i.CompareTag("Grabbable") && i.GetComponent<Item>().itemIndex == needs[h]);
                if (item != null)
                {
                    Run("touch " + item.name + " RequestHand" + (h + 1));
                }
            }
            Run("wait 0.5");
        }
    }

    protected static void WaitUntil(Func<bool> done, float seconds)
    {
        // Unlike Play.Until, this fails the test when time runs out instead of returning false.
        for (float t = 0f; !done(); t += 0.1f)
        {
            Assert.True(t < seconds, "timed out");
            Run("wait 0.1");
        }
    }

    protected static VolumeProfile Profile()
    {
        return Find("PostProcessing").GetComponent<Volume>().profile;
    }

    protected static float Chromatic(VolumeProfile profile)
    {
        // Reads the ChromaticAberration override from a given profile, so a caller can keep one
        // profile object and read it again later.
        profile.TryGet(out ChromaticAberration ca);
        return ca.intensity.value;
    }

    protected static float Saturation()
    {
        Profile().TryGet(out ColorAdjustments ca);
        return ca.saturation.value;
    }

    // A spawned item the host can name (no space) and the hand may hold.
    protected static GameObject Spawned()
    {
        return ObjectSpawner.instance.ItemsMadeList.Find(i => !i.name.Contains(' ') && !i.GetComponent<Item>().forbidden);
    }

    static string Sprite(string name)
    {
        return Find(name).GetComponent<SpriteRenderer>().sprite.name;
    }

    static string MouseOn(Vector3 world)
    {
        Vector3 p = Camera.main.WorldToScreenPoint(world);
        // Invariant formatting keeps a dot as the decimal separator whatever the current culture.
        return FormattableString.Invariant($"mouse {p.x} {p.y}");
    }

    [Fact]
    public void KettleBoilsThroughItsPhasesUntilTheDayEnds()
    {
        PlayerPrefs.SetInt("Level", 2);
        PlayerPrefs.SetInt("Difficulty", 2);
        // PotWant is still scaled to zero at 4.9 s and is full size by 6.2 s, when the pot's
        // request shows.
        Start(1, "wait 4.9");
        Assert.Equal(Vector3.zero, Find("PotWant").transform.localScale);
        Run("wait 1.3");
        Assert.Equal(Vector3.one, Find("PotWant").transform.localScale);
        int wanted = GameManager.instance.needLogic.potNeedIndex;
        // The want sprite is named after the requested item without its (Clone) suffix.
        Assert.Equal(ObjectSpawner.instance.ItemsMadeList.Find(i => i.GetComponent<Item>().itemIndex == wanted).name, Sprite("PotWant") + "(Clone)");

        // 45 s on hard: a phase every 9 s from the start at 1 s.
        Run("wait 5");
        Assert.Equal("Kettle0", Sprite("KettleClock"));
        Assert.Equal("Kettle1", Sprite("KettleNext"));
        Assert.True(Find("KettleLayer1").GetComponent<AudioSource>().enabled);
        Assert.False(Find("KettleLayer2").GetComponent<AudioSource>().enabled);
        // Paused by key and resumed by the on-screen button, the kettle sounds again.
        Run("action Pause\nwait 0.1\nsend GameManager ResumeButton");
        Assert.True(Find("KettleLayer1").GetComponent<AudioSource>().isPlaying);
        Assert.False(Shown("KettleSteam"));
        Assert.False(Shown("KettleCountdown"));

        // Steam and the countdown stay hidden through the early phases, while the next-phase
        // sprite reaches Kettle3.
        Run("wait 19");
        Assert.Equal("Kettle3", Sprite("KettleNext"));
        Assert.False(Shown("KettleSteam"));
        Assert.False(Shown("KettleCountdown"));

        // In the last phase the fourth audio layer is enabled, steam shows and the countdown reads
        // 7.
        Run("wait 9");
        Assert.Equal("Kettle3", Sprite("KettleClock"));
        Assert.Equal("Kettle4", Sprite("KettleNext"));
        Assert.True(Find("KettleLayer4").GetComponent<AudioSource>().enabled);
        Assert.True(Shown("KettleSteam"));
        Assert.Equal("7", Find("KettleCountdown").GetComponent<TMPro.TextMeshPro>().text);
        Assert.False(Shown("ThumbsDown"));

        // 7.5 s later the kettle has boiled: the losing popup shows and the steam sound has
        // stopped.
        Run("wait 7.5");
        Assert.True(Shown("ThumbsDown"));
        Assert.True(Shown("EndGamePopup"));
        Assert.False(GameManager.instance.potSteam.isPlaying);
        // Collisions between layers 9 and 14 are ignored at the end and restored about 1.6 s
        // later.
        Assert.True(Physics2D.GetIgnoreLayerCollision(9, 14));
        Run("wait 1.6");
        Assert.False(Physics2D.GetIgnoreLayerCollision(9, 14));
        // No EndHighScore object is found on a normal level.
        Assert.Null(Find("EndHighScore"));
    }

    [Fact]
    public void WaterFloatsItemsAndSplashesWhatFallsIn()
    {
        PlayerPrefs.SetInt("Level", 3);
        Start(1, "wait 4\nmouse 960 540\nwait 1");
        Assert.True(Shown("Water"));
        GameObject item = Spawned();
        // The item is carried to the bottom of the screen and dropped, so it is falling when it
        // reaches the water.
        Run(MouseOn(item.transform.position) + "\nwait 1\ntouch PlayerHand " + item.name + "\nclick\nmouse 960 20\nwait 0.2\nclick");
        Rigidbody2D rb = item.GetComponent<Rigidbody2D>();
        float fall = rb.linearVelocity.y;
        Assert.True(fall < 0f);

        float x = item.transform.position.x;
        // Entering the water spawns a splash at the item's x and at y = -1, slows the fall, sets
        // linear damping 10 and marks the item inWater.
        Run("touch " + item.name + " SplashSpawner\ntouch " + item.name + " Water\nwait 0.2");
        GameObject splash = Find("Splash(Clone)");
        Assert.Equal(x, splash.transform.position.x, 0.05f);
        Assert.Equal(-1f, splash.transform.position.y, 0.01f);
        Assert.True(rb.linearVelocity.y > fall);
        Assert.Equal(10f, rb.linearDamping);
        Assert.True(item.GetComponent<Item>().inWater);
        // Leaving the water removes the splash within 0.4 s and resets damping to 0. The hand in
        // the water gets damping 30.
        Run("untouch " + item.name + " Water\ntouch PlayerHand Water\nwait 0.4");
        Assert.Null(Find("Splash(Clone)"));
        Assert.Equal(0f, rb.linearDamping);
        Assert.False(item.GetComponent<Item>().inWater);
        Assert.Equal(30f, GrabHander.instance.rb.linearDamping);
    }

    [Fact]
    public void SpaceShipBeamsItemsUp()
    {
        PlayerPrefs.SetInt("Level", 5);
        PlayerPrefs.SetFloat("SFXVolume", 0.5f);
        // At 7.5 s the ship still waits at x = -12; two seconds later it is crossing toward the
        // middle.
        Start(1, "wait 7.5");
        VolumeProfile profile = Profile();
        Assert.Equal(-12f, Find("SpaceShip").transform.position.x);
        Run("wait 2");
        Assert.InRange(Find("SpaceShip").transform.position.x, -11f, -0.1f);
        Assert.False(Shown("TractorBeam"));

        // Beaming swaps the ship sprite, and with SFX volume 0.5 the beam plays at 0.175.
        WaitUntil(() => Shown("TractorBeam"), 3f);
        Assert.Equal("Space Ship Beaming", Sprite("SpaceShip"));
        Assert.Equal(0.175f, Find("TractorBeam").GetComponent<AudioSource>().volume, 3);
        string item = Spawned().name;
        // A beamed item gets gravity scale -0.1, and the shared profile gains chromatic aberration
        // 0.1.
        Run("touch " + item + " TractorBeam\nwait 0.6");
        Assert.Equal(-0.1f, Find(item).GetComponent<Rigidbody2D>().gravityScale);
        Assert.Equal(0.1f, Chromatic(profile), 3);

        // When the beam ends, the sprite and the aberration reset and the ship moves on past x =
        // 0.
        Run("wait 3");
        Assert.False(Shown("TractorBeam"));
        Assert.Equal("Space Ship", Sprite("SpaceShip"));
        Assert.Equal(0f, Chromatic(profile));
        Assert.True(Find("SpaceShip").transform.position.x > 0f);
    }

    [Fact]
    public void ZeroGravityOnLevelSix()
    {
        PlayerPrefs.SetInt("Level", 6);
        Start(1, "wait 0.5");
        // Level 6 sets world gravity to zero and unlocks achievement 6.
        Assert.Equal(Vector2.zero, Physics2D.gravity);
        Assert.True(new Achievement("ACH_06").State);
    }

    [Fact]
    public void LevelSevenIsUpsideDownWithAMirroredMouse()
    {
        PlayerPrefs.SetInt("Level", 7);
        Start(1, "wait 4\nmouse 1440 810\nwait 2");
        // Level 7 turns the camera 180 degrees about z.
        Assert.Equal(180f, Camera.main.transform.eulerAngles.z, 1);
        // Through the turned camera the hand shows opposite the cursor, at (4.4, 2.5) in the world.
        Vector3 hand = Find("PlayerHand").transform.position;
        Assert.Equal(4.44f, hand.x, 0.3f);
        Assert.Equal(2.5f, hand.y, 0.3f);
    }

    [Fact]
    public void BossFightRunsFromWindToDeath()
    {
        PlayerPrefs.SetInt("Level", 8);
        Start(1, "wait 4\nmouse 960 540");
        // Delivering down to 5 remaining starts boss stage 1 with wind. Delivering the rest brings
        // the dynamite hand and its placement.
        DeliverUntil(5);
        Assert.Equal(1, GameManager.instance.bossStage);
        Assert.True(Shown("WindGusts"));
        Assert.False(Shown("DynamiteHand"));
        DeliverUntil(0);
        Run("wait 0.2");
        Assert.True(Shown("DynamiteHand"));
        Assert.True(Shown("DynamitePlacement"));

        // Down through the belly: falling past each trigger steps the camera and lives down.
        Run("mouse 960 0\nwait 0.2\ntouch PlayerHand BossCameraController\nwait 0.05\nuntouch PlayerHand BossCameraController");
        // The first step puts the camera at y = -10.5 and moves the life counter down with it to
        // -6.5.
        Assert.Equal(-10.5f, Camera.main.transform.position.y);
        Assert.Equal(-6.5f, Find("LifeCounter").transform.position.y);
        // The cursor is placed on the dynamite before the grab so the hand reaches it, and
        // grabbing starts the fuse.
        Run("wait 0.5\n" + MouseOn(Find("Dynamite").transform.position) + "\nwait 1\ntouch PlayerHand Dynamite\nclick");
        Bomb bomb = Find("Dynamite").GetComponent<Bomb>();
        Assert.True(bomb.ticking);
        // Passing the second transitioner takes the camera down to y = -21.
        Run("mouse 960 0\nwait 0.3\ntouch PlayerHand BossTransitioner2\nwait 0.05\nuntouch PlayerHand BossTransitioner2\nwait 1");
        Assert.Equal(-21f, Camera.main.transform.position.y);

        // The dynamite hits the acid: its blast spares the hand and sets the acid rising.
        Run("touch Dynamite StomachAcid\nwait 0.1\ntouch Explosion(Clone) StomachAcid\ntouch Explosion(Clone) PlayerHand\nwait 0.1");
        Assert.Null(GrabHander.instance.held);
        Assert.False(bomb.ticking);
        Assert.Equal(3, GameManager.instance.bossStage);
        Assert.Equal(3, GameManager.instance.life);
        Assert.False(Shown("DynamiteHand"));
        float acid = Find("StomachAcid").transform.position.y;
        // Touching the acid costs a life, and within 0.5 s the acid rises by 0.5 to 0.7.
        Run("touch PlayerHand StomachAcid\nwait 0.5\nuntouch PlayerHand StomachAcid");
        Assert.Equal(2, GameManager.instance.life);
        Assert.InRange(Find("StomachAcid").transform.position.y - acid, 0.5f, 0.7f);

        // Back up to the first camera: the boss dies and coughs up the orb.
        Run("mouse 960 1080\nwait 0.1\ntouch PlayerHand BossTransitioner2\nwait 0.05\nuntouch PlayerHand BossTransitioner2\nwait 0.5");
        Assert.Equal(-10.5f, Camera.main.transform.position.y, 1f);
        Run("touch PlayerHand BossCameraController\nwait 0.05\nuntouch PlayerHand BossCameraController");
        Assert.Equal(0f, Camera.main.transform.position.y, 1f);
        // 0.6 s after the camera reaches the top, the boss is at stage 4. The boss objects are
        // hidden, the Dead flag is set and the high-pass filter is on.
        Run("wait 0.6");
        Assert.Equal(4, GameManager.instance.bossStage);
        Assert.False(Shown("BossCameraController"));
        Assert.False(Shown("WindGusts"));
        Assert.False(Shown("BossUnstucker"));
        Assert.True(GameManager.instance.bossAnimator.GetBool("Dead"));
        Assert.True(AudioManager.instance.highPassFilter.enabled);
        Assert.False(Shown("HiddenOrb"));
        // 4.8 s later the hole is hidden and the orb is launched at (0.2, 12) with an acid splash,
        // and the filter cutoff is 5000.
        Run("wait 4.8");
        Assert.False(Shown("Hole"));
        Assert.True(Shown("HiddenOrb"));
        Assert.Equal(new Vector2(0.2f, 12f), GameManager.instance.hiddenOrb.GetComponent<Rigidbody2D>().linearVelocity);
        Assert.True(Shown("AcidSplash(Clone)"));
        Assert.Equal(5000f, AudioManager.instance.highPassFilter.cutoffFrequency);
        // A second later the dazed effect and the hole blocker show.
        Run("wait 1");
        Assert.True(Shown("Dazed"));
        Assert.True(Shown("HoleBlocker"));
    }

    [Fact]
    public void DynamiteTicksWhenGrabbedAndItsBlastHurts()
    {
        PlayerPrefs.SetInt("Level", 8);
        PlayerPrefs.SetInt("Difficulty", 2);
        Start(1, "wait 4\nmouse 960 540");
        DeliverUntil(0);
        Run("mouse 960 0\nwait 0.2\ntouch PlayerHand BossCameraController\nwait 0.05\nuntouch PlayerHand BossCameraController\nwait 0.5");
        Vector3 start = Find("Dynamite").transform.position;
        // After 60 s of holding the lit dynamite, it has not yet gone off.
        Run(MouseOn(start) + "\nwait 1\ntouch PlayerHand Dynamite\nclick\nmouse 960 200\nwait 60");
        Assert.Equal("Dynamite", GrabHander.instance.held.name);
        Assert.Null(Find("Explosion(Clone)"));

        // 90 s on hard is 67.5 s.
        Run("wait 8");
        // By 68 s it has exploded at the hand, which is now empty, and the dynamite is back at its
        // start under DynamiteHand.
        Assert.Null(GrabHander.instance.held);
        Assert.True(Vector2.Distance(Find("Explosion(Clone)").transform.position, Find("PlayerHand").transform.position) < 1f);
        Assert.Equal(start, Find("Dynamite").transform.position);
        Assert.Equal("DynamiteHand", Find("Dynamite").transform.parent.name);
        // The blast touching the hand costs one life but leaves the boss at stage 2.
        Run("touch Explosion(Clone) PlayerHand\nwait 0.1");
        Assert.Equal(2, GameManager.instance.life);
        Assert.Equal(2, GameManager.instance.bossStage);
    }

    [Fact]
    public void DarkModeLightsEachLevel()
    {
        PlayerPrefs.SetInt("EnableDarkMode", 1);
        PlayerPrefs.SetInt("Level", 1);
        Start(1, "wait 0.5");
        // Dark mode covers the level in black, shows a hand silhouette and turns on exactly one of
        // the three lights.
        Assert.True(Shown("Black"));
        Assert.True(Shown("PlayerHandSilhouette"));
        string[] lights = { "Darkness", "LampLight", "LavaLamp" };
        Assert.Single(lights, Shown);
        // After 6 s the black cover is gone and the silhouette tracks the hand within 0.05.
        Run("wait 3\nmouse 1200 700\nwait 3");
        Assert.False(Shown("Black"));
        Assert.True(Vector2.Distance(Find("PlayerHand").transform.position, Find("PlayerHandSilhouette").transform.position) < 0.05f);

        // Other loads pick again; the swinging lamp hangs still for 2 s, its rope on its anchors.
        for (int i = 0; i == 0 || !Shown("LampLight"); i++)
        {
            // i == 0 forces at least one reload. Up to 20 reloads are tried until the lamp is
            // chosen, and each reload must again show exactly one light.
            Assert.True(i < 20);
            Run("send LevelManager LoadLevel 1\nwait 0.1");
            Assert.Single(lights, Shown);
        }
        Rigidbody2D lamp = Find("LampLight").GetComponent<Rigidbody2D>();
        LineRenderer line = Find("LampLight").GetComponent<LineRenderer>();
        // The lamp's physics starts off with its rope drawn from bulb to anchor, and it simulates
        // after 2 s.
        Assert.False(lamp.simulated);
        Assert.Equal(Find("LampBulb").transform.position, line.GetPosition(0));
        Assert.Equal(Find("LampAnchor").transform.position, line.GetPosition(1));
        Run("wait 2");
        Assert.True(lamp.simulated);

        // On level 8 the Darkness light is chosen, not the lamp or the lava lamp.
        Run("send LevelManager LoadLevel 8\nwait 0.1");
        Assert.True(Shown("Darkness"));
        Assert.False(Shown("LampLight"));
        Assert.False(Shown("LavaLamp"));
    }

    [Fact]
    public void RemixModifiesEachLevel()
    {
        PlayerPrefs.SetInt("RemixActive", 1);
        PlayerPrefs.SetInt("Level", 1);
        Start(1, "wait 0.5");
        // Level 1: every spawned item shows its fb object.
        Assert.All(ObjectSpawner.instance.ItemsMadeList, i => Assert.True(i.GetComponent<Item>().fb.activeSelf));

        Run("send LevelManager LoadLevel 2\nwait 2.5");
        // Level 2: after 2.5 s every spawned item is moving upward.
        Assert.All(ObjectSpawner.instance.ItemsMadeList, i => Assert.True(i.GetComponent<Rigidbody2D>().linearVelocity.y > 0f));

        Run("send LevelManager LoadLevel 3\nwait 0.1");
        Assert.True(Shown("Duckpocolypse"));

        Run("send LevelManager LoadLevel 4\nwait 0.1");
        // Level 4: Box4 gets the Mega Bounce material and Box3 has none.
        Assert.Equal("Mega Bounce", Find("Box4").GetComponent<Collider2D>().sharedMaterial.name);
        Assert.Null(Find("Box3").GetComponent<Collider2D>().sharedMaterial);

        Run("send LevelManager LoadLevel 5\nwait 0.1");
        SpaceShip ship = Find("SpaceShip").GetComponent<SpaceShip>();
        // Level 5: the ship starts after 1 s with a minimum speed of 4.
        Assert.Equal(1f, ship.startDelay);
        Assert.Equal(4f, ship.minSpeed);

        // Level 7 in remix has zero gravity, and every item is moving after 2.5 s.
        Run("send LevelManager LoadLevel 7\nwait 2.5");
        Assert.Equal(Vector2.zero, Physics2D.gravity);
        Assert.All(ObjectSpawner.instance.ItemsMadeList, i => Assert.NotEqual(Vector2.zero, i.GetComponent<Rigidbody2D>().linearVelocity));

        Run("send LevelManager LoadLevel 6\nwait 2.5");
        // Level 6: Box6 and its unsticker are hidden while Box5 stays, and items are moving.
        Assert.False(Shown("Box6"));
        Assert.False(Shown("Unstucker6"));
        Assert.True(Shown("Box5"));
        Assert.All(ObjectSpawner.instance.ItemsMadeList, i => Assert.NotEqual(Vector2.zero, i.GetComponent<Rigidbody2D>().linearVelocity));

        Run("send LevelManager LoadLevel 8\nwait 0.1");
        // Level 8: tentacles show and the acid rises at rate 4.
        Assert.True(Shown("RemixTentacles"));
        Assert.Equal(4f, Find("StomachAcid").GetComponent<Acid>().risingRate);
    }

    [Fact]
    public void PostProcessingFollowsTheBossTheLastLifeAndTheEnd()
    {
        PlayerPrefs.SetInt("Level", 8);
        PlayerPrefs.SetInt("Difficulty", 2);
        Start(1, "wait 1");
        VolumeProfile boss = Profile();
        // Two reads 0.3 s apart on the boss level both fall in 0.1 to 0.4 and differ, so the
        // aberration varies over time.
        float a = Chromatic(boss);
        Run("wait 0.3");
        Assert.InRange(a, 0.1f, 0.4f);
        Assert.InRange(Chromatic(boss), 0.1f, 0.4f);
        Assert.NotEqual(a, Chromatic(boss));

        // Hands time out after 45 s on hard; the last life drains the colour.
        WaitUntil(() => GameManager.instance.life == 1, 60f);
        // Saturation eases toward -50 rather than jumping: just as the last life begins it is
        // still above -50, and 0.6 s later it is at -50.
        Assert.True(Saturation() > -50f);
        Run("wait 0.6");
        Assert.Equal(-50f, Saturation());
        WaitUntil(() => GameManager.instance.life == 0, 30f);
        Run("wait 0.5");
        // At game over both saturation and aberration are back to 0.
        Assert.True(Shown("EndGamePopup"));
        Assert.Equal(0f, Saturation());
        Assert.Equal(0f, Chromatic(boss));

        // Without VFX the boss's aberration is off; leaving puts the profile back as it was.
        PlayerPrefs.SetInt("EnableVFX", 0);
        Start(1, "wait 1");
        boss = Profile();
        Assert.Equal(0f, Chromatic(boss));
        Run("action Pause\nsend GameManager MainMenuButton");
        Assert.Equal(0.2f, Chromatic(boss));
    }

    [Fact]
    public void LevelSceneHelpers()
    {
        PlayerPrefs.SetInt("Level", 4);
        Start(1, "wait 0.02");
        // Just after start the cursor is hidden but unlocked, the camera size is 5, the background
        // is scaled to 1.06 and the fader is opaque.
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal(5f, Camera.main.orthographicSize, 3);
        Assert.Equal(1.06f, Find("Background").transform.localScale.x, 3);
        Assert.Equal(1f, Find("Fader").GetComponent<SpriteRenderer>().color.a);
        Run("wait 0.2");
        Assert.False(Shown("EndlessPanel"));
        // Box1 is still transparent at 0.22 s.
        Assert.Equal(0f, Find("Box1").GetComponent<SpriteRenderer>().color.a);

        // Within about 2 s the background shrinks to 1 and the fader clears. A second later the
        // level reports fadedIn and Box1 is opaque.
        Run("wait 2");
        Assert.Equal("Background 4", Sprite("Background"));
        Assert.Equal(1f, Find("Background").transform.localScale.x, 3);
        Assert.True(Find("Fader").GetComponent<SpriteRenderer>().color.a < 0.05f);
        // The speech bubble rocks: two readings 1 s apart differ, and both stay within 3 degrees
        // of level. eulerAngles reports a small negative tilt as 357 or more.
        float tilt = Find("SpeechBubble").transform.eulerAngles.z;
        Run("wait 1");
        Assert.True(GameManager.instance.fadedIn);
        Assert.Equal(1f, Find("Box1").GetComponent<SpriteRenderer>().color.a, 2);
        float tilt2 = Find("SpeechBubble").transform.eulerAngles.z;
        Assert.NotEqual(tilt, tilt2);
        Assert.True(tilt2 <= 3.01f || tilt2 >= 356.99f);

        Rigidbody2D rb = Spawned().GetComponent<Rigidbody2D>();
        // The flinger launches an item straight up, at more than 4 units/s with no sideways speed.
        Run("touch " + rb.name + " Flinger\nwait 0.5");
        Assert.True(rb.linearVelocity.y > 4f);
        Assert.Equal(0f, rb.linearVelocity.x);
    }

    [Fact]
    public void TitleSceneHelpers()
    {
        PlayerPrefs.SetInt("HighScore", 42);
        PlayerPrefs.SetInt("MaxLevel", 7);
        Start(0, "wait 0.1");
        // With MaxLevel 7 there is no ContinueSoonSign. The any-key prompt moves, then settles at
        // y = -3 within 0.01.
        Assert.Null(Find("ContinueSoonSign"));
        float y = Find("AnyKeyPrompt").transform.position.y;
        Run("wait 0.3");
        Assert.NotEqual(y, Find("AnyKeyPrompt").transform.position.y);
        Run("wait 2");
        Assert.InRange(Find("AnyKeyPrompt").transform.position.y, -3.0101f, -2.9899f);

        // At MaxLevel 8 the sign shows, and the menu displays the saved high score 42.
        PlayerPrefs.SetInt("MaxLevel", 8);
        Start(0, "wait 0.1");
        Assert.True(Shown("ContinueSoonSign"));
        Assert.Equal("42", Find("MenuHighScore").GetComponent<TMPro.TextMeshProUGUI>().text);
    }

    [Fact]
    public void ChapterSceneHelpers()
    {
        PlayerPrefs.SetInt("EnableAusMode", 1);
        Start(2, "wait 0.02");
        // With EnableAusMode the chapter camera is turned 180 degrees. The background scales from
        // 1.06 to 1 while the fader clears and the title card is opaque.
        Assert.Equal(180f, Camera.main.transform.eulerAngles.z, 1);
        Assert.Equal(1.06f, Find("ChapterBackground").transform.localScale.x, 3);
        Run("wait 2.5");
        Assert.Equal(1f, Find("ChapterBackground").transform.localScale.x, 3);
        Assert.True(Find("Fader").GetComponent<SpriteRenderer>().color.a < 0.05f);
        Assert.Equal(1f, Find("ChapterTitle").GetComponent<SpriteRenderer>().color.a);

        // The title card fades out after 4 s and goes; at 15 s the scene fades to black and loads level 1.
        Run("wait 2.3");
        // By the summed waits the card is mid-fade at about 4.8 s and gone by 5.2 s. The fader is
        // over half dark at about 18.7 s, and scene 1 is active by about 20.2 s.
        Assert.True(Find("ChapterTitle").GetComponent<SpriteRenderer>().color.a < 1f);
        Run("wait 0.4");
        Assert.Null(Find("ChapterTitle"));
        Run("wait 13.5");
        Assert.True(Find("Fader").GetComponent<SpriteRenderer>().color.a > 0.5f);
        Run("wait 1.5");
        Assert.Equal(1, UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }
}

/*
 * Sets up and runs one numbered level as a scene-level singleton: it picks the music, turns on the
 * level's objects and the optional modes stored in PlayerPrefs, polls the pause input each frame,
 * tracks lives and remaining items, and runs the end-of-level sequence. Start reads the level
 * number from LevelManager, chooses normal or remix music, then calls LoadLevel, which applies the
 * camera flip, the dark-mode lighting and each level's setup and remix tweaks. LoseLife and
 * RemainingItemsCountMinus1 are public entry points: the first ends the game when lives reach
 * zero, and the second starts the level-8 boss, whose phases BossTrigger plays. EnableEndgame
 * records per-mode completion flags, unlocks achievements, shows the win or lose popup and
 * restores gravity. The pause, resume, retry and main-menu handlers keep Time.timeScale, the pot
 * timer, the cursor and the audio filters in step.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using System.Collections;
using UnityEngine.Rendering;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Shared singleton reference, set in Awake by the first GameManager to wake; a later copy
    /// destroys itself, so this keeps pointing at the first.
    /// </summary>
    public static GameManager instance;
    /// <summary>
    /// Lives left, starting at 3. After each loss it is used as the index into lives, so that list
    /// needs at least as many sprites as the starting value.
    /// </summary>
    public int life = 3;
    public float gravityScale = 1;
    public int flashDuration = 8;
    public float flashRate = 0.207f;
    AudioManager audioM;
    LevelManager levelM;
    public PostProcessingManager postProcessingManager;
    [Space(20)]
    public ItemsData itemData;
    public ItemsLevelsData itemsLevelsData;
    /// <summary>
    /// Item totals per level, read at the level number itself (levelItemAmount[3] for level 3). The
    /// levels and music lists are read at number minus one.
    /// </summary>
    public System.Collections.Generic.List<float> levelTimes;
    public System.Collections.Generic.List<int> levelItemAmount;
    [Space(20)]
    public System.Collections.Generic.List<Sprite> numbers;
    public System.Collections.Generic.List<Sprite> grades;
    /// <summary>
    /// Life-counter sprites, indexed by the number of lives remaining after a loss.
    /// </summary>
    public System.Collections.Generic.List<Sprite> lives;
    public SpriteRenderer lifeCounter;
    [Space(20)]
    public GrabHander grabHander;
    public GameObject pHand;
    public Timer timer;
    public NeedLogic needLogic;
    public GameObject lampLight, lavaLamp, lavaLampItem, darkness, playerHandSilhouette, duckpocolypse;
    public PhysicsMaterial2D megaBounce;
    public GameObject endGamePopup;
    public GameObject retryBox;
    public bool gameEnded = false;
    public GameObject thumbsUp;
    public GameObject thumbsDown;
    public GameObject pauseMenu;
    /// <summary>
    /// True while the pause menu is open. PauseGame reads it to decide whether a press opens or
    /// closes the menu.
    /// </summary>
    public bool pauseMenuActive = false;
    /// <summary>
    /// Latch for the pause key, so a press held over several frames toggles the menu only once. It
    /// is cleared on the frame the key is released.
    /// </summary>
    public bool pauseButtonDown = false;
    /// <summary>
    /// nextChoice[0] is shown on a win and nextChoice[1] on a loss. box and unstucker are indexed
    /// by level minus one, and MegaBounce indexes box by its argument.
    /// </summary>
    public GameObject[] nextChoice, box, unstucker;
    public GameObject mainCamera;
    public Transitioner transitioner;
    public bool fadedIn = false;
    private int overlayPhase;
    /// <summary>
    /// Time at which RedFlash started, taken from Time.time about 0.05 s after level 7 loads.
    /// </summary>
    private float flashStartTime = 0f;
    public Timer potTimer;
    [Space(20)]
    public GameObject bossCameraController;
    public GameObject bossBox;
    public Animator bossAnimator;
    /// <summary>
    /// Zero until the level-8 boss starts. Values 1 to 4 select the phase that BossTrigger
    /// activates, and any other value does nothing.
    /// </summary>
    public int bossStage;
    public GameObject stomachAcid;
    public bool stageCleared = false;
    public GameObject breakableWall, windGusts, remixTentacles;
    /// <summary>
    /// Items still to be handled in this level. It is seeded in Start from levelItemAmount and
    /// lowered by RemainingItemsCountMinus1.
    /// </summary>
    public int remainingItemsCount;
   [Space(5)] public GameObject dynamiteHand;
    public GameObject dynamitePlacementVis;

   [Space(5)] public GameObject hiddenOrb;
    /// <summary>
    /// Vertical speed given to hiddenOrb when Death launches it. The horizontal speed is fixed at
    /// 0.2.
    /// </summary>
    public int orbLaunchSpeed;
    public GameObject hole;
    public GameObject holeBlocker;
    public GameObject bossUnstucker;
    public GameObject acidSplash;
    public Transform splashLoc;

    public Collider2D bossBoxCollider;
    public GameObject dazzedAnimation;

    [Space(20)]
    public int recipePirateCount;
    public int duckingHellCount;
    
    [Space(20)]
    public GameObject[] levels;
    public ButtonManager bm; 
    public ParticleSystem potSteam;
    public GameObject water;
    public GameObject tractorBeam;
    public GameObject black;
    public UpDownUIMovement cameraShake;

    private void Awake()
    {
        // The first instance registers itself. Any later one destroys its own GameObject, so only
        // one manager runs its level setup.
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            Destroy(gameObject);
        }
    }
    private void Start()
    {
        audioM = AudioManager.instance;
        levelM = LevelManager.instance;
        // The item count is read at the level number, not number minus one; for level 1 that is
        // levelItemAmount[1].
        remainingItemsCount = levelItemAmount[levelM.GetCurrentLevel()];
        audioM.lowPassFilter.enabled = false;
        cameraShake.enabled = false;

        // Each time a level starts, the endless score is reset to zero and saved.
        PlayerPrefs.SetInt("EndlessScore", 0);
        PlayerPrefs.Save();

        audioM.StopMusic();
        if (PlayerPrefs.GetInt("RemixActive", 0) == 0)
        {
            // The music lists are zero-based, so level 3 plays gameMusic[2]. The remix branch
            // below uses the same offset into remixMusic.
            audioM.PlayMusic(AudioManager.instance.AD.gameMusic[levelM.GetCurrentLevel()-1].music);
        }
        else
        {
            audioM.PlayMusic(AudioManager.instance.AD.remixMusic[levelM.GetCurrentLevel()-1].music);
        }

       

        // LoadLevel runs after the music has started and after levelM has been cached, which it
        // needs to read the level number.
        LoadLevel();

        // The hand appears 2 seconds after start. ActivatePlayerHand also hides black, which
        // LoadLevel turns on in dark mode.
        Invoke("ActivatePlayerHand", 2f);
        Debug.Log("[GameManager] Game level ready!");
    }

    private void Update()
    {       
        PauseGame();
    }
    public void LoadLevel()
    {
        int level = levelM.GetCurrentLevel();
        Debug.Log("[GameManager] Loading level: " + level + "...");

        if (PlayerPrefs.GetInt("EnableAusMode", 0) == 1)
        {
            // In this mode the camera is rotated 180 degrees. Level 7 then sets its own rotation,
            // which is the reverse of this.
            mainCamera.transform.rotation = Quaternion.Euler(0, 0, 180f);
        }

        if (PlayerPrefs.GetInt("EnableDarkMode", 0) == 1)
        {
            // Dark mode covers the screen with black and shows the hand silhouette. The cover
            // stays until ActivatePlayerHand runs 2 s later.
            black.SetActive(true);
            playerHandSilhouette.SetActive(true);
        }

        // The level number is 1-based, so level 1 activates levels[0].
        levels[level-1].SetActive(true);
        // Collisions between layers 10 and 22 are turned off for the whole scene.
        Physics2D.IgnoreLayerCollision(10, 22);

        if (PlayerPrefs.GetInt("EnableDarkMode", 0) == 1 && LevelManager.instance.GetCurrentLevel() != 8 && LevelManager.instance.GetCurrentLevel() != 2)
        {
            // Random.Range with int bounds excludes the maximum, so this picks 0, 1 or 2 with
            // equal chance: darkness, lamp or lava lamp.
            int levelLighting = Random.Range(0, 3);
            switch (levelLighting)
            {
                case 0:
                    darkness.SetActive(true);
                    break;

                case 1:
                    lampLight.SetActive(true);
                    break;

                case 2:
                    lavaLamp.SetActive(true);
                    break;

                default:
                    break;
            }

        }
        else if (PlayerPrefs.GetInt("EnableDarkMode", 0) == 1 && LevelManager.instance.GetCurrentLevel() == 2)
        {
            // For level 2 the range is 0 to 1, so only darkness or the lamp can be picked; the
            // lava lamp is never chosen here.
            int levelLighting = Random.Range(0, 2);
            switch (levelLighting)
            {
                case 0:
                    darkness.SetActive(true);
                    break;

                case 1:
                    lampLight.SetActive(true);
                    break;

                default:
                    break;
            }
            
        }
        else if (PlayerPrefs.GetInt("EnableDarkMode", 0) == 1 && LevelManager.instance.GetCurrentLevel() == 8)
        {
            // Level 8 in dark mode always gets full darkness, with no random choice.
            darkness.SetActive(true);
        }

        // The transition for this level starts before the per-level objects below are set up.
        transitioner.WaitAndTransitionIn(level);
        
        switch (level)
        {
            case 1:
                cameraShake.enabled = false;
                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    ObjectSpawner.instance.noTouchyChance = 20;
                }
                Debug.Log("[GameManager] Level 1 loaded.");
                break;
            case 2:
                lifeCounter.enabled = false;
                cameraShake.enabled = false;
                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    ObjectSpawner.instance.popcornMovement = true;
                }
                Debug.Log("[GameManager] Level 2 loaded.");
                break;
            case 3:
                water.SetActive(true);
                cameraShake.enabled = false;
                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    duckpocolypse.SetActive(true);
                }
                Debug.Log("[GameManager] Level 3 loaded.");
                break;
            case 4:
                cameraShake.enabled = false;
                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    MegaBounce(3);
                }
                Debug.Log("[GameManager] Level 4 loaded.");
                break;
            case 5:
                tractorBeam.SetActive(true);
                cameraShake.enabled = false;
                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    // Remix makes the ship start 8 times sooner and move at least 4 times faster;
                    // for example, a start delay of 4 s becomes 0.5 s.
                    tractorBeam.GetComponent<SpaceShip>().startDelay = tractorBeam.GetComponent<SpaceShip>().startDelay / 8;
                    tractorBeam.GetComponent<SpaceShip>().minSpeed = tractorBeam.GetComponent<SpaceShip>().minSpeed * 4;
                }
                Debug.Log("[GameManager] Level 5 loaded.");
                break;
            case 6:
                // Level 6 has no gravity at all. EnableEndgame puts gravity back to (0, -9.8) when
                // the level ends.
                gravityScale = 0;
                Physics2D.gravity = new Vector2(0, 0);
                cameraShake.enabled = false;
                AchievementManager.instance.unlockAchievement(6);

                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    // The index is level minus one, so this hides box[5] and unstucker[5] for
                    // level 6 remix.
                    box[levelM.GetCurrentLevel()-1].SetActive(false);
                    unstucker[levelM.GetCurrentLevel()-1].SetActive(false);
                    ObjectSpawner.instance.randomMovement = true;
                }
                Debug.Log("[GameManager] Level 6 loaded.");
                break;
            case 7:
                // Level 7 inverts the usual rotation: normally flipped 180 degrees, and upright
                // when the rotated-camera mode is on. EnableEndgame relies on this flip when it
                // places the thumbs.
                if (PlayerPrefs.GetInt("EnableAusMode", 0) == 0)
                {
                    mainCamera.transform.rotation = Quaternion.Euler(0, 0, 180f);
                }
                else
                {
                    mainCamera.transform.rotation = Quaternion.Euler(0, 0, 0);
                }

                // Camera shake and the red flash run only when visual effects are enabled in
                // settings.
                if (GameSettings.instance.GetEnableVFX())
                {
                    cameraShake.enabled = true;
                    StartCoroutine(RedFlash());
                }
                else
                {
                    Debug.Log("[GameManager] VFX is disabled. No camera shake.");
                }
                
                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    // Remix level 7 also sets gravity to zero, like level 6.
                    Physics2D.gravity = new Vector2(0, 0);
                    ObjectSpawner.instance.randomMovement = true;
                }
                Debug.Log("[GameManager] Level 7 loaded.");
                break;
            case 8:
                cameraShake.enabled = false;
                // Roar starts the boss's roar and shake 3 seconds into level 8.
                StartCoroutine(Roar());

                if (PlayerPrefs.GetInt("RemixActive", 0) == 1)
                {
                    remixTentacles.SetActive(true);
                    // Remix doubles the rate at which the stomach acid rises. The acid only starts
                    // rising at boss stage 3.
                    stomachAcid.GetComponent<Acid>().risingRate = stomachAcid.GetComponent<Acid>().risingRate * 2;

                }
                Debug.Log("[GameManager] Level 8 loaded.");
                break;
            case 9:
                cameraShake.enabled = false;
                Debug.Log("[GameManager] Level 9 loaded.");
                break;
            default:
                break;
        }
    }

    #region Pause Game
    public void PauseGame()
    {
        // Release is checked first so the latch resets. A press opens or closes the menu only on a
        // frame when the latch is clear, and frames where the key is still held do nothing.
        if (InputSystem.actions.FindAction("Pause").WasReleasedThisFrame() && pauseButtonDown)
        {
            pauseButtonDown = false;
        }
        else if (InputSystem.actions.FindAction("Pause").IsPressed() && !pauseButtonDown)
        {
            pauseButtonDown = true;
            Debug.Log("[GameManager] Pause game...");

            if (pauseMenuActive)
            {
                // ResumeButton toggles the pot timer back, whether the key or a button closes the
                // menu.
                ResumeButton();
            }
            else
            {
                pauseMenu.SetActive(true);
                pauseMenuActive = true;
                // Time scale 0 freezes scaled-time motion and coroutine waits. PauseUnpause
                // toggles the pot timer, so each open must be matched by exactly one ResumeButton
                // call.
                Time.timeScale = 0;
                potTimer.PauseUnpause();
                if (!grabHander.controllerMode)
                {
                    // The cursor is shown only in mouse mode, since a controller player has no
                    // pointer.
                    Cursor.visible = true;
                }
                audioM.lowPassFilter.enabled = true;
            }
        }
    }

    public void MainMenuButton()
    {
        Debug.Log("[GameManager] Loading main menu...");
        // Time scale is restored first because the pause menu set it to 0, and the next scene
        // would otherwise start frozen.
        Time.timeScale = 1;
        postProcessingManager.ResetCurrentProfile();
        StatManager.instance.SavePlayerStats();
        // Both singletons are moved into the active scene, so they are unloaded with it when the
        // main menu loads rather than staying in whichever scene held them.
        SceneManager.MoveGameObjectToScene(instance.gameObject, SceneManager.GetActiveScene());
        SceneManager.MoveGameObjectToScene(GameSettings.instance.gameObject, SceneManager.GetActiveScene());
        bm.MainMenuButton();
        pauseMenu.SetActive(false);
    }

    public void ResumeButton()
    {
        Debug.Log("[GameManager] Game unpause...");
        pauseMenu.SetActive(false);
        pauseMenuActive = false;

        Time.timeScale = 1;
        // Second half of the toggle started in PauseGame, which restarts the pot timer.
        potTimer.PauseUnpause();

        if (!grabHander.controllerMode)
        {
            Cursor.visible = false;
        }

        // So Lost Feeling effect does not end when Unpause
        if (life > 1)
        {
            audioM.lowPassFilter.enabled = false;
        }
    }
    #endregion

    public void RetryLevelButton()
    {
        Debug.Log("[GameManager] Reloading current level...");
        // Retrying clears the endless level count and score, then saves stats and PlayerPrefs
        // before the reload.
        PlayerPrefs.SetInt("EndlessLevelCount", 0);
        StatManager.instance.SavePlayerStats();
        PlayerPrefs.SetInt("EndlessScore", 0);
        PlayerPrefs.Save();
        // Both filters are turned off because the last-life, pause and end screens can leave them
        // on, and they would carry over into the reloaded level.
        audioM.lowPassFilter.enabled = false;
        audioM.highPassFilter.enabled = false;
        Time.timeScale = 1;
        levelM.LoadCurrentLevel();
    }

    public void EnableEndgame(bool win)
    {
        Debug.Log("[GameManager] Ending game...");
        // These flags are set first so that the game and NeedLogic see the game as over before the
        // rest of the sequence runs.
        gameEnded = true;
        needLogic.gameDone = true;

        if (win)
        {
            // Winning without ever grabbing an object unlocks one achievement, and winning without
            // dropping an item unlocks another.
            if (grabHander.HasntGrabbedAnObject)
            {
                AchievementManager.instance.unlockAchievement(14);
            }
            if (GodHandLogic.instance.HasntDroppedAnItem)
            {
                 AchievementManager.instance.unlockAchievement(8);
            }

            // Difficulty defaults to 1 when the key is unset, so only an explicit value of 2
            // unlocks this one.
            if (PlayerPrefs.GetInt("Difficulty", 1) == 2)
            {
                AchievementManager.instance.unlockAchievement(9);
            }

            // A remix win stores a flag for the level, RM1 to RM8. Once all eight flags are 1,
            // achievement 19 unlocks, and it is checked again on every later remix win. Level 9
            // sets no flag.
            if (PlayerPrefs.GetInt("RemixActive", 0) != 0)
            {
                switch (LevelManager.instance.currentLevel)
                {
                    case 1:
                        PlayerPrefs.SetInt("RM1", 1);
                        break;
                    case 2:
                        PlayerPrefs.SetInt("RM2", 1);
                        break;
                    case 3:
                        PlayerPrefs.SetInt("RM3", 1);
                        break;
                    case 4:
                        PlayerPrefs.SetInt("RM4", 1);
                        break;
                    case 5:
                        PlayerPrefs.SetInt("RM5", 1);
                        break;
                    case 6:
                        PlayerPrefs.SetInt("RM6", 1);
                        break;
                    case 7:
                        PlayerPrefs.SetInt("RM7", 1);
                        break;
                    case 8:
                        PlayerPrefs.SetInt("RM8", 1);
                        break;
                }
                if (PlayerPrefs.GetInt("RM1", 0) == 1 &&
                    PlayerPrefs.GetInt("RM2", 0) == 1 &&
                    PlayerPrefs.GetInt("RM3", 0) == 1 &&
                    PlayerPrefs.GetInt("RM4", 0) == 1 &&
                    PlayerPrefs.GetInt("RM5", 0) == 1 &&
                    PlayerPrefs.GetInt("RM6", 0) == 1 &&
                    PlayerPrefs.GetInt("RM7", 0) == 1 &&
                    PlayerPrefs.GetInt("RM8", 0) == 1)
                {
                    AchievementManager.instance.unlockAchievement(19);
                }
            }

            // Same pattern for dark mode, using flags DM1 to DM8 and achievement 21.
            if (PlayerPrefs.GetInt("EnableDarkMode", 0) != 0)
            {
                switch (LevelManager.instance.currentLevel)
                {
                    case 1:
                        PlayerPrefs.SetInt("DM1", 1);
                        break;
                    case 2:
                        PlayerPrefs.SetInt("DM2", 1);
                        break;
                    case 3:
                        PlayerPrefs.SetInt("DM3", 1);
                        break;
                    case 4:
                        PlayerPrefs.SetInt("DM4", 1);
                        break;
                    case 5:
                        PlayerPrefs.SetInt("DM5", 1);
                        break;
                    case 6:
                        PlayerPrefs.SetInt("DM6", 1);
                        break;
                    case 7:
                        PlayerPrefs.SetInt("DM7", 1);
                        break;
                    case 8:
                        PlayerPrefs.SetInt("DM8", 1);
                        break;
                }
                if (PlayerPrefs.GetInt("DM1", 0) == 1 &&
                    PlayerPrefs.GetInt("DM2", 0) == 1 &&
                    PlayerPrefs.GetInt("DM3", 0) == 1 &&
                    PlayerPrefs.GetInt("DM4", 0) == 1 &&
                    PlayerPrefs.GetInt("DM5", 0) == 1 &&
                    PlayerPrefs.GetInt("DM6", 0) == 1 &&
                    PlayerPrefs.GetInt("DM7", 0) == 1 &&
                    PlayerPrefs.GetInt("DM8", 0) == 1)
                {
                    AchievementManager.instance.unlockAchievement(21);
                }
            }

            // Same pattern for the rotated-camera mode, using flags AM1 to AM8 and achievement 22.
            if (PlayerPrefs.GetInt("EnableAusMode", 0) != 0)
            {
                switch (LevelManager.instance.currentLevel)
                {
                    case 1:
                        PlayerPrefs.SetInt("AM1", 1);
                        break;
                    case 2:
                        PlayerPrefs.SetInt("AM2", 1);
                        break;
                    case 3:
                        PlayerPrefs.SetInt("AM3", 1);
                        break;
                    case 4:
                        PlayerPrefs.SetInt("AM4", 1);
                        break;
                    case 5:
                        PlayerPrefs.SetInt("AM5", 1);
                        break;
                    case 6:
                        PlayerPrefs.SetInt("AM6", 1);
                        break;
                    case 7:
                        PlayerPrefs.SetInt("AM7", 1);
                        break;
                    case 8:
                        PlayerPrefs.SetInt("AM8", 1);
                        break;
                }
                if (PlayerPrefs.GetInt("AM1", 0) == 1 &&
                    PlayerPrefs.GetInt("AM2", 0) == 1 &&
                    PlayerPrefs.GetInt("AM3", 0) == 1 &&
                    PlayerPrefs.GetInt("AM4", 0) == 1 &&
                    PlayerPrefs.GetInt("AM5", 0) == 1 &&
                    PlayerPrefs.GetInt("AM6", 0) == 1 &&
                    PlayerPrefs.GetInt("AM7", 0) == 1 &&
                    PlayerPrefs.GetInt("AM8", 0) == 1)
                {
                    AchievementManager.instance.unlockAchievement(22);
                }
            }

            // A win with all three modes on at once stores flags GM1 to GM8, and all eight unlock
            // achievement 20. The same win has already set the RM, DM and AM flags above.
            if (PlayerPrefs.GetInt("EnableAusMode", 0) != 0 && PlayerPrefs.GetInt("EnableDarkMode", 0) != 0 && PlayerPrefs.GetInt("RemixActive", 0) != 0)
            {
                switch (LevelManager.instance.currentLevel)
                {
                    case 1:
                        PlayerPrefs.SetInt("GM1", 1);
                        break;
                    case 2:
                        PlayerPrefs.SetInt("GM2", 1);
                        break;
                    case 3:
                        PlayerPrefs.SetInt("GM3", 1);
                        break;
                    case 4:
                        PlayerPrefs.SetInt("GM4", 1);
                        break;
                    case 5:
                        PlayerPrefs.SetInt("GM5", 1);
                        break;
                    case 6:
                        PlayerPrefs.SetInt("GM6", 1);
                        break;
                    case 7:
                        PlayerPrefs.SetInt("GM7", 1);
                        break;
                    case 8:
                        PlayerPrefs.SetInt("GM8", 1);
                        break;
                }
                if (PlayerPrefs.GetInt("GM1", 0) == 1 &&
                    PlayerPrefs.GetInt("GM2", 0) == 1 &&
                    PlayerPrefs.GetInt("GM3", 0) == 1 &&
                    PlayerPrefs.GetInt("GM4", 0) == 1 &&
                    PlayerPrefs.GetInt("GM5", 0) == 1 &&
                    PlayerPrefs.GetInt("GM6", 0) == 1 &&
                    PlayerPrefs.GetInt("GM7", 0) == 1 &&
                    PlayerPrefs.GetInt("GM8", 0) == 1)
                {
                    AchievementManager.instance.unlockAchievement(20);
                }
            }

            nextChoice[0].SetActive(true);
            // The level is reported complete only on a win. A loss skips LevelComplete entirely.
            levelM.LevelComplete();

            // Level 7's camera is upside down, so the thumb is moved to y 0 and flipped vertically
            // to appear upright. The thumbs-down below uses y 1.
            if (LevelManager.instance.GetCurrentLevel() == 7)
            {
                Vector3 pos = thumbsUp.transform.position;
                pos.y = 0f;
                thumbsUp.transform.position = pos;
                thumbsUp.transform.localScale = new Vector2(1, -1);
            }
            thumbsUp.SetActive(true);
        }
        else
        {
            nextChoice[1].SetActive(true);
            if (LevelManager.instance.GetCurrentLevel() == 7)
            {
                Vector3 pos = thumbsDown.transform.position;
                pos.y = 1f;
                thumbsDown.transform.position = pos;
                thumbsDown.transform.localScale = new Vector2(1, -1);
            }
            thumbsDown.SetActive(true);
        }

        if (levelM.GetCurrentLevel() == 2)
        {
            potSteam.Stop();
        }

        if (levelM.GetCurrentLevel() == 3)
        {
            water.SetActive(false);
        }
            
        // Gravity is restored here because levels 6 and 7 set it to zero.
        gravityScale = 1;
        Physics2D.gravity = new Vector2(0, -9.8f);

        // Disable Collisions
        for (int i = 0; i < levels.Length; i++)
        {
            for (int j = 0; j < levels[i].transform.childCount; j++)
            {
                levels[i].layer = 6;
                levels[i].transform.GetChild(j).gameObject.layer = 6;
            }
        }

        // In dark mode every light is turned off and full darkness is turned on, so the end screen
        // always shows the same lighting.
        if (PlayerPrefs.GetInt("EnableDarkMode", 0) == 1)
        {
            DisableDark();
            darkness.SetActive(true);
        }

        needLogic.RetractHand(1);
        needLogic.RetractHand(2);
        needLogic.RetractHand(3);

        endGamePopup.SetActive(true);

        // The retry box is hidden in endless mode, so only the other end-screen choices remain.
        if (PlayerPrefs.GetInt("EndlessMode", 0) == 1)
        {
            retryBox.SetActive(false);
        }


        
        audioM.lowPassFilter.enabled = true;

        postProcessingManager.EndGame();
        // Sorting order 20 draws the grab hand above the end popup.
        grabHander.gameObject.GetComponent<SpriteRenderer>().sortingOrder = 20;
    }

    private void DisableDark()
    {
        darkness.SetActive(false);
        lampLight.SetActive(false);
        lavaLamp.SetActive(false);
    }

    /// <summary>
    /// Loops forever, with the tractor beam on for 4 s and then off for 4 s. Each cycle starts a
    /// fresh copy of the coroutine.
    /// </summary>
    IEnumerator TractorBeam()
    {
        yield return new WaitForSeconds(4);
        tractorBeam.SetActive(true);

        yield return new WaitForSeconds(4);
        tractorBeam.SetActive(false);
        StartCoroutine(TractorBeam());
    }


    public void LoseLife()
    {
        // The counter shakes on every call, even when there are no lives left to take.
        StartCoroutine(ShakeLifeCounter());

        // No life is taken below 0, so lives[life] stays a valid sprite.
        if (life > 0)
        {
            life--;
            // Indexing is after the decrement, so the first loss from 3 lives shows lives[2].
            lifeCounter.sprite = lives[life];
            audioM.PlayRandSFX(audioM.AD.sfx[11].sound);
        }

        // Reaching one life turns on the last-life effects. ResumeButton checks for life > 1 so
        // that unpausing does not turn this filter off.
        if (life == 1)
        {
            postProcessingManager.LastLife();
            audioM.lowPassFilter.enabled = true;
        }

        if (life <= 0)
        {
            // Checker for Boss Stage 
            if (bossCameraController.GetComponent<BossCameraController>().currentCam != 0)
            {
                bossCameraController.GetComponent<BossCameraController>().ChangeCamera(0);
                pHand.transform.position = new Vector2(0, 0);
            }

            postProcessingManager.EndGame();
            audioM.lowPassFilter.enabled = false;
            audioM.highPassFilter.enabled = false;
            
            // EnableEndgame then turns the low-pass filter back on for the end screen.
            EnableEndgame(false);
        }
    }

    public IEnumerator ShakeLifeCounter()
    {
        // Each frame for 0.4 s of scaled time, the counter is offset by up to 0.1 on x and y. It
        // is then put back at the position saved here.
        Vector3 originalPosition = lifeCounter.transform.localPosition;
        float duration = 0.4f;
        float magnitude = 0.1f;

        float elapsedTime = 0f;

        while (elapsedTime < duration)
        {
            float x = Random.Range(-1f, 1f) * magnitude;
            float y = Random.Range(-1f, 1f) * magnitude;

            lifeCounter.transform.localPosition = new Vector3(originalPosition.x + x, originalPosition.y + y, originalPosition.z);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        lifeCounter.transform.localPosition = originalPosition;
    }

    /// <summary>
    /// Called by Invoke from Start 2 s after the level loads. It reveals the hand and removes the
    /// black cover.
    /// </summary>
    void ActivatePlayerHand()
    {
        pHand.SetActive(true);
        black.SetActive(false);
    }

    public void CheatSkipDay()
    {
        // GetKeyUp is true only on the frame the key is released, so these cheat methods do
        // something only when they are called every frame.
        if (Input.GetKeyUp(KeyCode.Space))
        {
            Debug.Log("[GameManager] Dev cheat: Skip level");
            EnableEndgame(true);
        }
    }
    public void CheatDie()
    {
        if (Input.GetKeyUp(KeyCode.S))
        {
            Debug.Log("[GameManager] Dev cheat: Lose life");
            LoseLife();
        }
    }

    public void BossPhaseSkip()
    {
        if (Input.GetKeyUp(KeyCode.B))
        {
            Debug.Log("[GameManager] Dev cheat: Boss stage skip");
            // Moves to the next boss phase and activates it right away. Past stage 4 BossTrigger
            // matches no case and does nothing.
            bossStage += 1;
            BossTrigger();
        }
    }

    public void BossTrigger()
    {
        Debug.Log("[GameManager] Boss triggered: " + bossStage);
        switch (bossStage)
        {
            case 1:
                Debug.Log("Stage 1 Active");
                windGusts.SetActive(true);
                break;
            case 2:
                Debug.Log("Stage 2 Active");
                dynamiteHand.SetActive(true);
                dynamitePlacementVis.SetActive(true);
                break;
            case 3:
                Debug.Log("Stage 3 Active");
                stomachAcid.GetComponent<Acid>().isRising = true;
                dynamiteHand.SetActive(false);
                // Stage 3 adds camera shake only when visual effects are enabled. The shake stays
                // on until something turns it off.
                if (GameSettings.instance.GetEnableVFX())
                    cameraShake.enabled = true;
                break;
            case 4:
                Debug.Log("Stage 4 Active");
                StartCoroutine(Death());
                break;
            default:
                break;
        }
    }

    public void BreakWall()
    {
        breakableWall.SetActive(false);
    }

    IEnumerator RedFlash()
    {
        yield return new WaitForSeconds(0.05f);        
        // Only records the start time, 0.05 s after level 7 loads.
        flashStartTime = Time.time;
    }

    public void DuckCounter()
    {
        // The goal comes from achievement entry 2. The on-screen duck count is read after
        // needLogic.ResetDuckItemsCounter, and the achievement unlocks once that count reaches the
        // goal.
        int duckGoal = AchievementManager.instance.achievementData.achievements[2].Goal;
        needLogic.ResetDuckItemsCounter();

        if (duckGoal <= needLogic.DuckItemsOnScreen.Count)
        {
            AchievementManager.instance.unlockAchievement(2);
        }
    }

    public void WolfPetCounter()
    {
        // Each call adds one to entry 16's progress. Once progress reaches its goal, achievement
        // 15 is unlocked on that call and on every later one.
        AchievementManager.instance.achievementData.achievements[16].Progress++;
        print("Pet Doggo Progress: " + AchievementManager.instance.achievementData.achievements[16].Progress + " / " + AchievementManager.instance.achievementData.achievements[16].Goal);

        if (AchievementManager.instance.achievementData.achievements[16].Progress >= AchievementManager.instance.achievementData.achievements[16].Goal)
        {
            AchievementManager.instance.unlockAchievement(15);
        }
    }

    #region Explosion Camera Shake
    public void Explosion()
    {
        StartCoroutine(ExplosionCoroutine());
    }

    IEnumerator ExplosionCoroutine()
    {
        // Shake is enabled only with visual effects on. The reset after 1 s runs either way and
        // leaves the shake off.
        if (GameSettings.instance.GetEnableVFX())
        {
            cameraShake.enabled = true;
            cameraShake.intense = true;

        }
        yield return new WaitForSeconds(1f);
        cameraShake.intense = false;
        cameraShake.enabled = false;

    }
    #endregion


    #region Boss Stage
    IEnumerator Roar()
    {
        // 3 s after level 8 loads, the boss roars, and the camera shakes for 3 s when visual
        // effects are enabled.
        yield return new WaitForSeconds(3f);
        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[15].sound);
        bossAnimator.SetTrigger("Roar");

        if (GameSettings.instance.GetEnableVFX())
        { 
            cameraShake.enabled = true;
            cameraShake.intense = true;

        }
        yield return new WaitForSeconds(3f);
        cameraShake.intense = false;
        cameraShake.enabled = false;
    }

    IEnumerator Death()
    {
        // The boss's collider, unstucker, camera controller and wind are turned off before the
        // death animation starts.
        bossBoxCollider.enabled = false;
        bossUnstucker.SetActive(false);
        bossCameraController.SetActive(false);
        windGusts.SetActive(false);

        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[18].sound);
        AudioManager.instance.StartHighPassLerp();
        bossAnimator.SetBool("Dead", true);
        
        // Timeline from the start of Death: the hole closes at 0.7 s, the shake runs to 3.7 s, the
        // orb animation starts, the orb launches at 4.7 s, and the blocker and dazed animation
        // appear at 5.7 s.
        yield return new WaitForSeconds(0.7f);
        hole.SetActive(false);

        if (GameSettings.instance.GetEnableVFX())
        {
            cameraShake.enabled = true;
            cameraShake.intense = true;

        }
        yield return new WaitForSeconds(3f);
        cameraShake.intense = false;
        cameraShake.enabled = false;

        bossAnimator.SetBool("Orb", true);
        yield return new WaitForSeconds(1f);

        Instantiate(acidSplash, splashLoc.position, Quaternion.identity);
        AudioManager.instance.PlayRandSFX(AudioManager.instance.AD.sfx[17].sound);
        hiddenOrb.SetActive(true);
        // The orb is launched up at orbLaunchSpeed with a small rightward push of 0.2.
        hiddenOrb.GetComponent<Rigidbody2D>().linearVelocity = new Vector2(0.2f, orbLaunchSpeed);
        needLogic.ResetInvoke();

        yield return new WaitForSeconds(1f);
        // After one second the orb's sorting order drops to 2, and the hole is blocked.
        hiddenOrb.GetComponent<SpriteRenderer>().sortingOrder = 2;
        holeBlocker.SetActive(true);
        dazzedAnimation.SetActive(true);

    }
    #endregion

    private void OnApplicationQuit()
    {
        // Both flags are set to 0 on quit, so the next session reads them as 0 unless they are set
        // again.
        PlayerPrefs.SetInt("EndlessMode", 0);
        PlayerPrefs.SetInt("MenuReturnFromGame", 0);
    }

    public void RemainingItemsCountMinus1()
    {
        remainingItemsCount -= 1;

        // Level 8's boss starts when half or fewer of the items remain; with 20 items, that is at
        // 10. The bossStage == 0 check makes it start only once.
        if (levelM.GetCurrentLevel() == 8 && remainingItemsCount  * 2 <= levelItemAmount[levelM.GetCurrentLevel()] && bossStage == 0)
        {
            bossStage = 1;
            BossTrigger();
        }
        
    }

    public void MegaBounce(int boxNum)
    {
        // Replaces the box's physics material with megaBounce. Remix level 4 passes 3, which is
        // the level-4 box at index level minus one.
        box[boxNum].GetComponent<Collider2D>().sharedMaterial = megaBounce;
    }
}

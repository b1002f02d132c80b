/*
 * Menu and level-end button handlers that update progress flags in PlayerPrefs and then load a
 * scene or level. Each handler re-enables collisions between layer 9 and layers 0, 10 and 13
 * before doing anything else. Most handlers fade out and delay the load by two seconds when a
 * Fader is assigned, and load at once without one. Endless mode is marked by the EndlessMode key,
 * and cleared endless levels are counted in EndlessLevelCount.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
public class ButtonManager : MonoBehaviour
{
    AudioManager audioM;
    LevelManager levelM;

    public GameObject[] gradeOBJS;

    public Fader fader;
    public Transitioner transitioner;

    private void Awake()
    {
        // Requests 60 frames per second. Unity ignores this while VSync is on.
        Application.targetFrameRate = 60;
    }

    void Start()
    {
        // Cached in Start, which runs after all Awake calls of the loaded scene.
        audioM = AudioManager.instance;
        levelM = LevelManager.instance;
    }

    public void MainMenuButton()
    {
        Debug.Log("[ButtonManager] Prepping to leave to main menu...");

        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 13, false);

        // Progress is saved before the fade starts, so it is stored even though the scene load
        // comes two seconds later.
        StatManager.instance.SavePlayerStats();

        PlayerPrefs.SetInt("MenuReturnFromGame", 1);
        PlayerPrefs.SetInt("EndlessMode", 0);

        levelM.SetCurrentLevelToReached();

        if (fader != null)
        {
            fader.FadeOut();
            StartCoroutine("WaitToLoadMenu");
        }
        else
        {
            // Gravity is reset before the menu loads, and the delayed path in WaitToLoadMenu does
            // the same.
            Physics2D.gravity = new Vector2(0, -9.8f);
            Debug.Log("[ButtonManager] Leaving to main menu...");
            SceneManager.LoadScene(0);
        }
    }

    public void NextLevel()
    {
        Debug.Log("[ButtonManager] Loading next level...");
        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 13, false);

        StatManager.instance.SavePlayerStats();
        // Story mode uses the first one available of transitioner, fader or a direct load. Endless
        // mode skips all three and loads a random level at once.
        if (PlayerPrefs.GetInt("EndlessMode", 0) == 0)
        {
            if (transitioner != null)
            {
                transitioner.WaitAndTransitionOut(levelM.GetCurrentLevel());
            }
            else if (fader != null)
            {
                fader.FadeOut();
                StartCoroutine("WaitToLoadGame");
            }
            else
            {
                levelM.LoadNextLevel();
            }
        }
        else
        {
            // With EndlessLevelCount 4 and a high score of 4, clearing a level makes both 5 and
            // unlocks achievement 11. These achievements only fire when the count beats the stored
            // high score.
            PlayerPrefs.SetInt("EndlessLevelCount", PlayerPrefs.GetInt("EndlessLevelCount", 0) + 1);
            if (PlayerPrefs.GetInt("EndlessLevelCount", 0) > PlayerPrefs.GetInt("EndlessCountHighScore", 0))
            {
                PlayerPrefs.SetInt("EndlessCountHighScore", PlayerPrefs.GetInt("EndlessLevelCount", 0));

                if (PlayerPrefs.GetInt("EndlessLevelCount", 0) == 5)
                {
                    AchievementManager.instance.unlockAchievement(11);
                }
                else if (PlayerPrefs.GetInt("EndlessLevelCount", 0) == 10)
                {
                    AchievementManager.instance.unlockAchievement(12);
                }
                else if (PlayerPrefs.GetInt("EndlessLevelCount", 0) == 20)
                {
                    AchievementManager.instance.unlockAchievement(13);
                }
            }
            levelM.LoadRandomLevel();
        }
    }
    public void NewGameButton()
    {
        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 13, false);

        PlayerPrefs.SetInt("EndlessMode", 0);
        if (fader != null)
        {
            fader.FadeOut();
            StartCoroutine("WaitToLoadNewGame");
        }
        else
        {
            Debug.Log("[ButtonManager] Loading intro scene...");
            SceneManager.LoadScene(2);
        }
    }
    public void ContinueButton()
    {
        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 13, false);

        PlayerPrefs.SetInt("EndlessMode", 0);


        if (fader != null)
        {
            fader.FadeOut();
            // Reloads the current level after the 2 second fade instead of advancing.
            levelM.WaitLoadLevel(2f, levelM.GetCurrentLevel());
        }
        else
        {
            levelM.LoadCurrentLevel();
        }

    }
    public void EndlessModeButton()
    {
        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 13, false);

        PlayerPrefs.SetInt("EndlessMode", 1);


        if (fader != null)
        {
            fader.FadeOut();

            levelM.WaitLoadRandomLevel(2f);
        }
        else
        {
            levelM.LoadRandomLevel();
        }

    }

    // Shown once every level is reached: flips between story and remix mode and reloads the title.
    public void SwitchModeButton()
    {
        Physics2D.IgnoreLayerCollision(9, 0, false);
        Physics2D.IgnoreLayerCollision(9, 10, false);
        Physics2D.IgnoreLayerCollision(9, 13, false);

        // Toggles RemixActive: 0 becomes 1, and any other value becomes 0.
        PlayerPrefs.SetInt("RemixActive", PlayerPrefs.GetInt("RemixActive", 0) == 0 ? 1 : 0);

        if (fader != null)
        {
            fader.FadeOut();

            MenuManager.instance.WaitLoadMode(2f);
        }
        else
        {
            // Without a fader, the mode still loads through MenuManager, just with no wait.
            MenuManager.instance.WaitLoadMode(0f);
        }
    }

    /// <summary>
    /// Started by name through StartCoroutine, so each method name must match its string.
    /// </summary>
    private IEnumerator WaitToLoadMenu()
    {
        yield return new WaitForSeconds(2);
        Physics2D.gravity = new Vector2(0, -9.8f);
        Debug.Log("[ButtonManager] Leaving to main menu...");
        SceneManager.LoadScene(0);
    }

    private IEnumerator WaitToLoadNewGame()
    {
        yield return new WaitForSeconds(2);
        Debug.Log("[ButtonManager] Loading intro scene...");
        SceneManager.LoadScene(2);
    }
}

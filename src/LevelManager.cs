using UnityEngine;
using UnityEngine.SceneManagement;


/// <summary>
/// Keeps current and furthest-reached level in PlayerPrefs under "Level" and "MaxLevel", both
/// capped at maxLevels.
/// </summary>
public class LevelManager : MonoBehaviour
{
    private int maxLevels = 8;

    public static LevelManager instance;
    
    private int reachedLevel;

    public int currentLevel;

    private void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else
        {
            // A duplicate destroys itself but still runs the rest of Awake on this frame.
            Destroy(gameObject);
        }

        LoadPrefsReachedLevel();

        // Starting in the menu resumes from the furthest level reached; starting inside a level
        // keeps the saved current level.
        if (SceneManager.GetActiveScene().buildIndex == 0){ SetCurrentLevelToReached(); } // If the game starts with the main menu scene open
        else { LoadPrefsCurrentLevel(); } // If the game is loading in a level 

        Debug.Log("[LevelManager] Current level: " + currentLevel + ". Reached level: " + reachedLevel + ". Max level: " + maxLevels);
    }

    private void LoadPrefsCurrentLevel()
    {
        // Only the upper bound is clamped; a stored 0 or negative is kept.
        currentLevel = PlayerPrefs.GetInt("Level", 1); // Set current level from player prefs - if non existent, set to first level.
        if (currentLevel > maxLevels)
        { // If current level set in player prefs is higher than the maximum
            currentLevel = maxLevels; // Set current level to maximum
            SetPrefsCurrentLevel(); // Save new value
        }
    }

    private void LoadPrefsReachedLevel()
    {
        reachedLevel = PlayerPrefs.GetInt("MaxLevel", 1); // Load last reached level from player prefs - if non existent, set to first level
        if (reachedLevel > maxLevels)
        {
            reachedLevel = maxLevels;
            SetPrefsReachedLevel();
        }
    }

    private void SetPrefsCurrentLevel()
    {
        PlayerPrefs.SetInt("Level", currentLevel);
        PlayerPrefs.Save();
        Debug.Log("[LevelManager] Set current level: " + currentLevel);
    }

    private void SetPrefsReachedLevel()
    {
        PlayerPrefs.SetInt("MaxLevel", reachedLevel);
        PlayerPrefs.Save();
        Debug.Log("[LevelManager] Set reached level: " + reachedLevel);
    }

    public void SetCurrentLevelToReached()
    {
        currentLevel = reachedLevel;
        SetPrefsCurrentLevel();
    }

    // Load given level
    public void LoadLevel(int level)
    {
        if(level > maxLevels)
        {
            Debug.Log("[LevelManager] Given level exceeds maximum: " + maxLevels);
            level = maxLevels;
        }

        Debug.Log("[LevelManager] Loading level " + level + "...");

        currentLevel = level;

        SetPrefsCurrentLevel();

        // Every level shares one scene at index 1, which is expected to read currentLevel.
        SceneManager.LoadScene(1);
    }

    // Wait given time before loading given level
    public void WaitLoadLevel(float time, int level)
    {
        Debug.Log("[LevelManager] Waiting to load level...");
        StartCoroutine(WaitAndLoad(time, level));
    }

    // Wait given time before loading a random level
    public void WaitLoadRandomLevel(float time)
    {
        // Drawn as LoadRandomLevel does: the int overload excludes the upper bound, so 1 to 8.
        int randomLevel = Random.Range(1, maxLevels + 1);
        Debug.Log("[LevelManager] Waiting to load random level...");
        StartCoroutine(WaitAndLoad(time, randomLevel));
    }

    // Load given level after a given time
    private System.Collections.IEnumerator WaitAndLoad(float time, int level)
    {
        yield return new WaitForSeconds(time); // Wait the given time
        LoadLevel(level);
    }

    public void LoadNextLevel()
    {
        Debug.Log("[LevelManager] Loading next level: " + (currentLevel + 1));

        // Unreachable through LoadLevel, which caps at 8, unless currentLevel is set directly.
        if (currentLevel == 9) // On completion of secret level
        {
            AchievementManager.instance.unlockAchievement(10);
        }

        currentLevel++; //Increase level

        // Past the last level, the count drops back, current syncs to reached, and scene 3 loads
        // instead.
        if (currentLevel > maxLevels)
        {
            currentLevel--;
            SetCurrentLevelToReached();
            SceneManager.LoadScene(3);
            return;
        }

        LoadLevel(currentLevel);
    }

    public void LoadCurrentLevel()
    {
        LoadLevel(currentLevel); // Load the current level
    }

    public void LoadRandomLevel()
    {
        // Yields 1 to 8; the int overload excludes its upper bound.
        LoadLevel(Random.Range(1,maxLevels + 1));
    }

    public void LevelComplete()
    {
        // Progress advances only when the furthest level is completed, so replaying earlier ones
        // changes nothing.
        if(currentLevel == reachedLevel)
        {
            reachedLevel++;
            if (reachedLevel > maxLevels) { reachedLevel--; }
            SetPrefsReachedLevel();
        }
    }

    public int GetCurrentLevel()
    {
        return currentLevel;
    }

    public int GetReachedlevel()
    {
        return reachedLevel;
    }

    public int GetMaxLevels()
    {
        return maxLevels;
    }
}

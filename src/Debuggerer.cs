/*
 * Fills a TextMeshPro label with a debug readout of level progress and four achievement trackers.
 * The text is built once in Start and rebuilt whenever U is released. UpdateDebugText reads
 * LevelManager, AchievementManager and PlayerPrefs every time, so those singletons must exist
 * before this component starts.
 */
using UnityEngine;
using TMPro;
using UnityEngine.SceneManagement;

public class Debuggerer : MonoBehaviour
{
    public TextMeshProUGUI debugText;

    // Start is called before the first frame update
    void Start()
    {
        UpdateDebugText();
    }

    // Update is called once per frame
    void Update()
    {
        // GetKeyUp fires once per release, so holding U rebuilds the text only once.
        if (Input.GetKeyUp(KeyCode.U))
        {
            UpdateDebugText();
        }
    }

    private void UpdateDebugText()
    {
        string texty = "--- DEBUG ('U' to refresh) ---";
        texty += "\nCurrent Selected Level: " + LevelManager.instance.GetCurrentLevel();
        texty += "\nReached Level: " + LevelManager.instance.GetReachedlevel();
        texty += "\nMax Levels: " + LevelManager.instance.GetMaxLevels();

        // Each int is appended after a string, so the eight flags print as digits side by side
        // rather than as a sum. For example, 1, 1, 0 and five zeros show as 11000000.
        texty += "\nRe:master achievement progress: "
          + PlayerPrefs.GetInt("RM1", 0) + PlayerPrefs.GetInt("RM2", 0) + PlayerPrefs.GetInt("RM3", 0) + PlayerPrefs.GetInt("RM4", 0) + PlayerPrefs.GetInt("RM5", 0) + PlayerPrefs.GetInt("RM6", 0) + PlayerPrefs.GetInt("RM7", 0) + PlayerPrefs.GetInt("RM8", 0)
          + ". Got? " + AchievementManager.instance.achievementData.achievements[19].isAchieved;

        texty += "\nLights Out achievement progress: "
            + PlayerPrefs.GetInt("DM1", 0) + PlayerPrefs.GetInt("DM2", 0) + PlayerPrefs.GetInt("DM3", 0) + PlayerPrefs.GetInt("DM4", 0) + PlayerPrefs.GetInt("DM5", 0) + PlayerPrefs.GetInt("DM6", 0) + PlayerPrefs.GetInt("DM7", 0) + PlayerPrefs.GetInt("DM8", 0)
         + ". Got? " + AchievementManager.instance.achievementData.achievements[21].isAchieved;

        // The achievement list must hold at least 23 entries, because index 22 is read here
        // directly.
        texty += "\nG'Day Mate achievement progress: "
            + PlayerPrefs.GetInt("AM1", 0) + PlayerPrefs.GetInt("AM2", 0) + PlayerPrefs.GetInt("AM3", 0) + PlayerPrefs.GetInt("AM4", 0) + PlayerPrefs.GetInt("AM5", 0) + PlayerPrefs.GetInt("AM6", 0) + PlayerPrefs.GetInt("AM7", 0) + PlayerPrefs.GetInt("AM8", 0)
         + ". Got? " + AchievementManager.instance.achievementData.achievements[22].isAchieved;

        texty += "\nGauntlet achievement progress: "
    + PlayerPrefs.GetInt("GM1", 0) + PlayerPrefs.GetInt("GM2", 0) + PlayerPrefs.GetInt("GM3", 0) + PlayerPrefs.GetInt("GM4", 0) + PlayerPrefs.GetInt("GM5", 0) + PlayerPrefs.GetInt("GM6", 0) + PlayerPrefs.GetInt("GM7", 0) + PlayerPrefs.GetInt("GM8", 0)
 + ". Got? " + AchievementManager.instance.achievementData.achievements[20].isAchieved;

        debugText.text = texty;
    }
}

using UnityEngine;

/// <summary>
/// Adds 10 seconds of play time every 10 seconds. At 7200 s it unlocks achievement 7 and disables
/// the object.
/// </summary>
public class GameTimeTracker : MonoBehaviour
{
    public void Start()
    {       
        InvokeRepeating("AddPlayTime", 10f, 10f);  // Add 10s every 10 seconds
        print("Tracking Time");
    }

    void AddPlayTime()
    {
        int totalPlayTime = PlayerPrefs.GetInt("TotalPlayTime", 0);
        // Play time counts only whole 10-second ticks. A session that ends before its next tick
        // adds nothing for that part.
        totalPlayTime += 10; //count 10 seconds of play time
        PlayerPrefs.SetInt("TotalPlayTime", totalPlayTime);
        PlayerPrefs.Save();

        if (totalPlayTime >= 7200) // 7200 seconds = 2 hours
        {
            Debug.Log("Player has played for 2 hours!");

            AchievementManager.instance.unlockAchievement(7);

            CancelInvoke("AddPlayTime");  // stop tracking time to save resources
            this.gameObject.SetActive(false); 
        }
    }


}

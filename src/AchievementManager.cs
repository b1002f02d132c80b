using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Steamworks;
using Steamworks.Data;

/// <summary>
/// Keeps local achievement progress in PlayerPrefs and mirrors unlocks to Steam; the static
/// instance is whichever copy ran Awake last.
/// </summary>
public class AchievementManager : MonoBehaviour
{
    public static AchievementManager instance;
    public AchievementData achievementData;
    public AchievementReader[] AchievementReaders;

    private void Awake()
    {
        instance = this;

        if (achievementData == null)
        {
            Debug.LogError("AchievementData not assigned in AchievementManager!");
            return;
        }

        // Local progress has to be loaded here, before any Start, so the Steam sync and other
        // scripts' Start calls read saved values.
        achievementData.LoadFromPlayerPrefs();
    }

    public void Start()
    {
        // Steam is read before the local-to-Steam push, so an unlock held only on Steam is already
        // marked achieved locally and is not counted again.
        SyncSteamAchievementsToLocal(); // check steam first, in case player hasn't progressed between updates        

        //call the steam achievements in case the player has lost the game and has previously earned creature
        //check if player has lost the game and is replaying
        PlayerPrefsToSteamFailSafe();
    }

    /// <summary>
    /// Each call adds one step of progress. Once an achievement is achieved, further calls only
    /// retry the Steam unlock.
    /// </summary>
    public void unlockAchievement(int index)
    {
        if (achievementData.achievements[index].isAchieved)
        {
            Debug.Log("Achievement already unlocked: " + achievementData.achievements[index].Name);
            SteamUnlocks(index);  //this is triggered so that if the user loads a game and it doesnt unlock on steam
            return;
        }

        // Progress stops at Goal, so extra calls after completion never push it past Goal.
        if (achievementData.achievements[index].Progress < achievementData.achievements[index].Goal)
        {
            achievementData.achievements[index].Progress++;
            Debug.Log("Achievement Progress: " + achievementData.achievements[index].Progress + "/" + achievementData.achievements[index].Goal);
            achievementData.SaveToPlayerPrefs();
        }

        if (achievementData.achievements[index].Progress >= achievementData.achievements[index].Goal)
        {
            achievementData.achievements[index].isAchieved = true;
            achievementData.SaveToPlayerPrefs();
            Debug.Log("Achievement Unlocked: " + achievementData.achievements[index].Name);
            SteamUnlocks(index);
        }  

        // this is so if the user is on the to do list page it properly visually displays the local save data
        if (AchievementReaders.Length != 0)
        {
            // Only readers 0 and 3 are refreshed. This assumes AchievementReaders has at least
            // four entries whenever the array is not empty.
            if (index == 0 || index == 3)
            {
                AchievementReaders[index].SetInfo();
            }
        }
    }

    /// <summary>
    /// For each locally achieved entry, this goes through unlockAchievement's already-achieved
    /// branch, which only retries the Steam unlock.
    /// </summary>
    public void PlayerPrefsToSteamFailSafe()
    {
        //call achievements that the player has already earned
        print("Syncing Prefs to Steam Failsafe");
        int i = 0;
        foreach (AchievementInfomation achievement in achievementData.achievements)
        {
            if (achievement.isAchieved)
            {
                unlockAchievement(i);
            }
            i++;
        }
    }

    public void ResetAllAchievements()
    {
        try
        {
            // Ensure the SteamClient is initialized before making API calls.
            if (!SteamClient.IsValid)
            {
                Debug.LogError("Steam Client is not initialized. Cannot reset achievements.");
                return;
            }

            Debug.Log("Attempting to reset all stats and achievements...");

            // This single command resets all stats and achievements.
            if (SteamUserStats.ResetAll(true))
            {
                // For a true reset, you must commit the change.
                SteamUserStats.StoreStats();

                Debug.Log("Successfully reset all achievements and stats. StoreStats() called.");
            }
            else
            {
                Debug.LogWarning("ResetAll() returned false. This may happen if there are no stats or achievements to reset.");
            }
        }
        catch (System.Exception e)
        {
            Debug.LogError("An error occurred while trying to reset achievements: " + e.Message);
        }
    }

    /// <summary>
    /// Does nothing when SteamNotConnected is set. An achievement already unlocked on Steam is not
    /// triggered again.
    /// </summary>
    public void SteamUnlocks(int index)
    {
        if (achievementData.SteamNotConnected)
        {
            print("Steam Not Connected, cant do acheiv: " + index);
            return;
        }

        string theName = achievementData.achievements[index].SteamBackendName;
        Achievement achievement = new Achievement(theName);

        if (achievement.State == true) //unlocked
        {
            Debug.Log("Steam Achievement already unlocked: " + theName);
            return;
        }

        achievement.Trigger();
        Debug.Log("Steam Achievement unlocked: " + theName);
    }

    /// <summary>
    /// Only copies Steam unlocks into local data and never removes them. An entry with no backend
    /// name is skipped, and one failed entry does not stop the others.
    /// </summary>
    private void SyncSteamAchievementsToLocal()
    {
        if (achievementData.SteamNotConnected || !SteamClient.IsValid)
        {
            Debug.Log("Steam not connected or not initialized. Skipping sync.");
            return;
        }

        for (int i = 0; i < achievementData.achievements.Length; i++)
        {
            var achievement = achievementData.achievements[i];
            if (!string.IsNullOrEmpty(achievement.SteamBackendName))
            {
                try
                {
                    var steamAchievement = new Steamworks.Data.Achievement(achievement.SteamBackendName);
                    
                    if (steamAchievement.State) // True if unlocked in Steam
                    {
                        if (!achievement.isAchieved || achievement.Progress < achievement.Goal)
                        {
                            achievement.isAchieved = true;
                            achievement.Progress = achievement.Goal; // Mark as complete locally
                            Debug.Log("Synced achievement from Steam: " + achievement.Name);
                        }
                    }
                }
                catch (System.Exception ex)
                {
                    Debug.LogError("Failed to sync achievement " + achievement.Name + ": " + ex.Message);
                }
            }
        }

        // This saves even when nothing changed.
        achievementData.SaveToPlayerPrefs(); // Save updated local progress
    }
}

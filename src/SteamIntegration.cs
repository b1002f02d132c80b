/*
 * Keeps one persistent Steam session for the game. Awake makes this the single surviving instance,
 * initializes the Steam client, requests the user's stats, and tells AchievementManager and
 * StatManager whether Steam is reachable. Update pumps Steam callbacks every frame and
 * OnApplicationQuit shuts the client down. Three inspector context-menu actions read, unlock and
 * clear one test achievement.
 */
using Steamworks;
using Steamworks.Data;
using UnityEngine;

public class SteamIntegration : MonoBehaviour
{
    public static SteamIntegration Instance { get; private set; }
    public LeaderboardManager LBM;

    private void Awake()
    {
        // A second copy, such as one loaded with a later scene, destroys itself and returns before
        // touching Steam.
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
            return;
        }


        // As a false local, this always selects the first branch.
        bool remixmode = false;
        try
        {
            if(!remixmode)
            {
                //actual game (app id placeholder)
                SteamClient.Init(0u);
            }
            else{
                //remix test server (app id placeholder)
                SteamClient.Init(0u);
            }

            TestPrintSteamName();
            SteamUserStats.RequestCurrentStats();
            // These flags are cleared only after initialization and the stats request run without
            // throwing.
            AchievementManager.instance.achievementData.SteamNotConnected = false;
            StatManager.instance.SteamNotConnected = false;
        }
        catch (System.Exception e)
        {
            print("Error: " + e.Message);
            print("Steam might be closed etc...");
            
            // When MenuReturnFromGame is nonzero, a failure leaves both flags as they were.
            if (PlayerPrefs.GetInt("MenuReturnFromGame", 0) == 0) //if player has successfully written playertime, steam is close during game
            {
                AchievementManager.instance.achievementData.SteamNotConnected = true;
                StatManager.instance.SteamNotConnected = true;
            }
        }
    }

    void TestPrintSteamName()
    {
        Debug.Log("User Connected to Steam is: " + SteamClient.Name);
    }

    void OnApplicationQuit()
    {
        SteamClient.Shutdown();
    }

    void Update()
    {
        // Steam callbacks are delivered only while this is pumped each frame.
        SteamClient.RunCallbacks();
    }

    #region TEST

    [ContextMenu("Is Unlocked?")]
    public void IsTestAchievementUnlocked()
    {
        // Constructing the Achievement only wraps the identifier; State and Description query
        // Steam when they are read.
        Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement("Test_Achievement");
        Debug.Log("Is Test_Achievement unlocked?: " + achievement.State);
    
        Debug.Log(achievement.Description);
    }

    [ContextMenu("Unlock Test Achievement")]
    public void UnlockTestAchievement()
    {
        Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement("Test_Achievement");
        achievement.Trigger(true);
        Debug.Log("Test_Achievement unlocked!");
    }

    [ContextMenu("Reset Test Achievement")]
    public void ResetTestAchievement()
    {
        Steamworks.Data.Achievement achievement = new Steamworks.Data.Achievement("Test_Achievement");
        achievement.Clear();
        Debug.Log("Test_Achievement reset!");
    }

    #endregion
}

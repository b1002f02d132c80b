/*
 * Shows Steam leaderboard standings in two text fields and submits the locally stored high score.
 * One second after Start, both boards are looked up by name and kept in nullable fields. Every
 * later submit or refresh returns early until both boards were found. A submit sends the
 * PlayerPrefs value to each board in turn and then refreshes. A refresh writes the global top ten,
 * numbered by Steam rank, and the friends' top ten, re-sorted locally, into the text fields.
 */
using Steamworks;
using Steamworks.Data;
using System;
using System.Linq;
using System.Text;
using System.Threading.Tasks;
using TMPro;
using UnityEngine;

public class LeaderboardManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake; if several instances exist, the one whose Awake ran last is the one held here.
    /// </summary>
    public static LeaderboardManager INSTANCE;

    /// <summary>
    /// Names longer than this are cut to this many characters plus "...", so with 20 a 25-character
    /// name shows as 23 characters.
    /// </summary>
    public int maxCharDisplay = 20;

    public TextMeshProUGUI globalHighScoreText;
    public TextMeshProUGUI friendHighScoreText;

    /// <summary>
    /// These stay null until InitializeLeaderboardsDelayed finds the board; null is the not-ready
    /// signal that every public method checks.
    /// </summary>
    private Leaderboard? globalLeaderboard;
    private Leaderboard? friendLeaderboard;

    // These leaderboard names must exactly match the ones set up
    // on the Steamworks Partner website for Steam Leaderboards.
    private string globalLeaderboardName = "globalLeaderboard";
    private string friendLeaderboardName = "FriendsHighScoreLeaderboard";

    /// <summary>
    /// PlayerPrefs key whose integer value is what gets submitted; a missing key submits 0.
    /// </summary>
    public string playerPrefsHighScoreKey = "HighScore";

    void Awake()
    {
        INSTANCE = this;
    }

    void Start()
    {
        // Using Invoke delay to ensure Steam is fully initialized and SteamClient.IsValid is true.
        // Timing issues are common with Steamworks.
        Invoke(nameof(InitializeLeaderboardsDelayed), 1.0f); // 1.0f delay is generally safe
    }

    /// <summary>
    /// Runs once, through Invoke from Start. If Steam is not valid at that moment, both texts show
    /// the error and the fields stay null. Nothing in this class tries again, so every later submit
    /// or refresh just logs a warning.
    /// </summary>
    private async void InitializeLeaderboardsDelayed()
    {
        if (!SteamClient.IsValid)
        {
            Debug.LogError("SteamClient is not valid. LeaderboardManager cannot initialize. Please ensure SteamIntegration.cs runs first and Steam is active.");
            globalHighScoreText.text = "Steam Not Connected.";
            friendHighScoreText.text = "Steam Not Connected.";
            return;
        }

        try
        {
            // The lookups are awaited one after the other. A missing board only logs an error and
            // the other lookup still runs. RefreshAllScores needs both, though, so one missing
            // board leaves both texts unchanged.
            globalLeaderboard = await SteamUserStats.FindLeaderboardAsync(globalLeaderboardName);
            if (globalLeaderboard.HasValue)
            {
                Debug.Log($"Found Global Leaderboard: {globalLeaderboard.Value.Name}");
            }
            else
            {
                Debug.LogError($"Global Leaderboard '{globalLeaderboardName}' not found. Check name on Steamworks Partner site and ensure it's published.");
            }

            friendLeaderboard = await SteamUserStats.FindLeaderboardAsync(friendLeaderboardName);
            if (friendLeaderboard.HasValue)
            {
                Debug.Log($"Found Friend Leaderboard: {friendLeaderboard.Value.Name}");
            }
            else
            {
                Debug.LogError($"Friend Leaderboard '{friendLeaderboardName}' not found. Check name on Steamworks Partner site and ensure it's published.");
            }

            await RefreshAllScores(); // Refresh scores after leaderboards are found
        }
        catch (Exception e)
        {
            Debug.LogError($"Error initializing leaderboards: {e.Message}");
            globalHighScoreText.text = "Error initializing leaderboards.";
            friendHighScoreText.text = "Error initializing leaderboards.";
        }
    }

    /// <summary>
    /// Submits your current PlayerPrefs high score to both global and friend leaderboards.
    /// This is called on game over.
    /// </summary>
    public async Task SendPlayerHighScoreToSteam()
    {
        if (!SteamClient.IsValid)
        {
            Debug.LogWarning("SteamClient is not valid. Cannot submit score.");
            return;
        }
        if (!globalLeaderboard.HasValue || !friendLeaderboard.HasValue)
        {
            Debug.LogWarning("Leaderboards not yet initialized. Cannot submit score. Please wait.");
            return;
        }

        // Sends the stored best score rather than a value passed in; the same number goes to both
        // boards.
        int currentHighScore = PlayerPrefs.GetInt(playerPrefsHighScoreKey, 0);
        Debug.Log($"Attempting to send PlayerPrefs HighScore: {currentHighScore}");

        try
        {
            // A null result is only logged as a warning; the friend submission and the refresh
            // below still run.
            var globalUpdate = await globalLeaderboard.Value.SubmitScoreAsync(currentHighScore);
            if (globalUpdate.HasValue)
            {
                Debug.Log($"Submitted score to Global Leaderboard. New rank: {globalUpdate.Value.NewGlobalRank}");
            }
            else
            {
                Debug.LogWarning("Failed to submit score to Global Leaderboard (score might not be higher, or other issue).");
            }

            var friendUpdate = await friendLeaderboard.Value.SubmitScoreAsync(currentHighScore);
            if (friendUpdate.HasValue)
            {
                Debug.Log($"Submitted score to Friend Leaderboard. New rank: {friendUpdate.Value.NewGlobalRank}");
            }
            else
            {
                Debug.LogWarning("Failed to submit score to Friend Leaderboard (score might not be higher, or other issue).");
            }

            // Refreshing here makes the displayed lists include the score just sent.
            await RefreshAllScores(); // Refresh scores after submission
        }
        catch (Exception e)
        {
            Debug.LogError($"Error submitting score: {e.Message}");
        }
    }

    /// <summary>
    /// Fetches and displays the current top 10 scores for Global and Friends leaderboards.
    /// </summary>
    public async Task RefreshAllScores()
    {
        if (!SteamClient.IsValid)
        {
            Debug.LogWarning("SteamClient is not valid. Cannot refresh scores.");
            return;
        }
        // Both boards must be present; if one was found and one is missing, neither text is
        // refreshed.
        if (!globalLeaderboard.HasValue || !friendLeaderboard.HasValue)
        {
            Debug.LogWarning("Leaderboards not yet initialized. Cannot refresh scores.");
            return;
        }

        // These run in sequence, and each display method catches its own errors, so a failed
        // global fetch still lets the friend list load.
        await GetAndDisplayGlobalTopTen();
        await GetAndDisplayFriendTopTen();
    }

    private async Task GetAndDisplayGlobalTopTen()
    {
        // Calls through RefreshAllScores have already passed this check; it only matters for a
        // direct call.
        if (!globalLeaderboard.HasValue)
        {
            globalHighScoreText.text = "Global Leaderboard not loaded.";
            return;
        }

        try
        {
            // Request the top 10 entries, starting at rank 1.
            LeaderboardEntry[] entries = await globalLeaderboard.Value.GetScoresAsync(10, 1);

            if (entries == null || entries.Length == 0)
            {
                globalHighScoreText.text = "No global scores available.";
                return;
            }

            StringBuilder sb = new StringBuilder("");
            foreach (var entry in entries)
            {
                // Entry.GlobalRank is the player's rank globally
                // Entry.Score is their score
                // Entry.User.Name is their Steam name
                string playerName = entry.User.Name;
                // Truncate long names to avoid UI overflow
                if (playerName.Length > maxCharDisplay)
                {
                    playerName = playerName.Substring(0, maxCharDisplay) + "...";
                }
                // Uses Steam's GlobalRank, so the number shown is the player's place on the whole
                // board, not the line's position in this list.
                sb.AppendLine($"{entry.GlobalRank}. {playerName}: {entry.Score}");
            }
            globalHighScoreText.text = sb.ToString();
        }
        catch (Exception e)
        {
            Debug.LogError($"Error fetching global scores: {e.Message}");
            globalHighScoreText.text = "Error loading global scores.";
        }
    }

    private async Task GetAndDisplayFriendTopTen()
    {
        if (!friendLeaderboard.HasValue)
        {
            friendHighScoreText.text = "Friend Leaderboard not loaded.";
            return;
        }

        try
        {
            // Request entries for all friends who have scores on this leaderboard.
            LeaderboardEntry[] entries = await friendLeaderboard.Value.GetScoresFromFriendsAsync();
            if (entries == null || entries.Length == 0)
            {
                friendHighScoreText.text = "No friend scores available.";
                return;
            }
            
            // Sorts results from highest score to lowest score
            Array.Sort(entries, (a, b) => b.Score.CompareTo(a.Score));
            // Entries are now in descending score order; for example, friend scores 50, 80, 20
            // become 80, 50, 20.
            StringBuilder sb = new StringBuilder("");
            // Displays top 10 friend ranking sorted by score.
            int friendEntriesCount = Mathf.Min(10, entries.Length);
            // Stops at 10 lines, or fewer when fewer friends have scores; 3 entries print 3 lines.
            for(int i = 0; i < friendEntriesCount; i++)
            {
                var entry = entries[i];
                string playerName = entry.User.Name;
                if (playerName.Length > maxCharDisplay)
                {
                    playerName = playerName.Substring(0, maxCharDisplay) + "...";
                }
                // The number is the position in the sorted friend list (i + 1), not GlobalRank, so
                // in the example above the 80 score prints as "1." whatever that player's global
                // rank is.
                sb.AppendLine($"{i + 1}. {playerName}: {entry.Score}");
            }
            friendHighScoreText.text = sb.ToString();
        }
        catch (Exception e)
        {
            Debug.LogError($"Error fetching friend scores: {e.Message}");
            friendHighScoreText.text = "Error loading friend scores.";
        }
    }

    // Optional: Context menu for manual testing
    [ContextMenu("Submit PlayerPrefs High Score to Steam")]
    public void TestSubmitPlayerPrefsHighScore()
    {
        // The returned Task is discarded; SendPlayerHighScoreToSteam catches and logs its own
        // exceptions.
        _ = SendPlayerHighScoreToSteam();
    }

    [ContextMenu("Refresh Displayed Scores")]
    public void TestRefreshDisplayedScores()
    {
        _ = RefreshAllScores();
    }
}

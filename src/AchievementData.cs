/*
 * Holds the achievement list as an asset and persists each entry's progress to PlayerPrefs as JSON
 * under the key "AchievementData". Saving copies each entry into a smaller serializable form and
 * wraps the array in a container, since JsonUtility serializes an object, not a bare array.
 * Loading restores only isAchieved and Progress, and only when the stored list has the same length
 * and the same names in the same order. On a mismatch, or when nothing is stored, every entry is
 * reset and the reset state is written back at once.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AchievementData", menuName = "Scriptable Objects/AchievementData")]
public class AchievementData : ScriptableObject
{
    public bool SteamNotConnected;
    /// <summary>
    /// Order matters: loading matches stored entries to these by index, so reordering, adding or
    /// removing entries makes older saves fail validation and reset.
    /// </summary>
    public AchievementInfomation[] achievements;

    // Serializable wrapper for the entire achievements array
    [System.Serializable]
    private class AchievementContainer
    {
        public AchievementSerializable[] achievements;

        public AchievementContainer(AchievementSerializable[] achievements)
        {
            this.achievements = achievements;
        }
    }

    // Serializable class to save minimal achievement data
    [System.Serializable]
    private class AchievementSerializable
    {
        public string Name;
        public string Description;
        public bool isAchieved;
        public int Progress;
        public int Goal;
    }

    // Save achievement data to PlayerPrefs as JSON
    public void SaveToPlayerPrefs()
    {
        AchievementSerializable[] serializableAchievements = new AchievementSerializable[achievements.Length];
        for (int i = 0; i < achievements.Length; i++)
        {
            serializableAchievements[i] = new AchievementSerializable
            {
                Name = achievements[i].Name,
                Description = achievements[i].Description,
                isAchieved = achievements[i].isAchieved,
                Progress = achievements[i].Progress,
                Goal = achievements[i].Goal
            };
        }

        AchievementContainer container = new AchievementContainer(serializableAchievements);
        // The second argument turns on pretty printing, so the stored string is indented JSON.
        string json = JsonUtility.ToJson(container, true);
        PlayerPrefs.SetString("AchievementData", json);
        PlayerPrefs.Save();
    }

    // Load achievement data from PlayerPrefs
    public void LoadFromPlayerPrefs()
    {
        if (PlayerPrefs.HasKey("AchievementData"))
        {
            string json = PlayerPrefs.GetString("AchievementData");
            AchievementContainer container = JsonUtility.FromJson<AchievementContainer>(json);

            // Check if the loaded length and names match
            if (container.achievements.Length != achievements.Length || !ValidateAchievementNames(container.achievements))
            {
                Debug.LogWarning("Achievement data mismatch detected! Resetting achievement data.");
                ResetAchievementData();
                SaveToPlayerPrefs(); // Save reset data to PlayerPrefs
            }
            else
            {
                // Data is valid, load achievement values
                for (int i = 0; i < achievements.Length; i++)
                {
                    // Saved Name, Description and Goal are ignored here, so the asset's values
                    // always win over stored ones.
                    achievements[i].isAchieved = container.achievements[i].isAchieved;
                    achievements[i].Progress = container.achievements[i].Progress;
                }
                Debug.Log("Achievement data loaded successfully!");
            }
        }
        else
        {
            Debug.LogWarning("No achievement data found in PlayerPrefs! Initializing new data.");
            ResetAchievementData();
            SaveToPlayerPrefs(); // Save initial data
        }
    }

    // Reset achievement data to default
    [ContextMenu("Reset Achievement Data")]
    public void ResetAchievementData()
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            achievements[i].isAchieved = false;
            // Only runtime progress is cleared; names, goals, icons and notes stay as authored.
            achievements[i].Progress = 0;
        }
    }

    // Check that the names in achievements and loadedAchievements match
    private bool ValidateAchievementNames(AchievementSerializable[] loadedAchievements)
    {
        for (int i = 0; i < achievements.Length; i++)
        {
            // One renamed entry anywhere is enough to reject the whole save.
            if (achievements[i].Name != loadedAchievements[i].Name)
                return false;
        }
        return true;
    }
}

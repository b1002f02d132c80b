/*
 * Serializable record for one achievement, shown in the asset's inspector array and partly saved
 * by AchievementData.
 */
using UnityEngine;

[System.Serializable]
public class AchievementInfomation 
{
    public string SteamBackendName;
    public string Name;
    public string Description;
    public Sprite Icon;
    public bool isAchieved;
    public int Progress;
    public int Goal;
    public string Notes;
}

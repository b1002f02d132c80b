using UnityEngine;
using Steamworks;

public class StatManager : MonoBehaviour
{
    public static StatManager instance;
    [HideInInspector]
    public bool SteamNotConnected;

    private bool steamChecked;
    [SerializeField]
    private int itemDrops;
    [SerializeField]
    private int itemGives;
    [SerializeField]
    private int slaps;

    private void Awake()
    {
        instance = this;
    }

    private void Update()
    {
        if (!steamChecked && SteamClient.IsValid)
        {
            steamChecked = true;
            LoadPlayerStats();
        }
    }

    public void LoadPlayerStats()
    {
        if (SteamClient.IsValid)
        {
            itemDrops = SteamUserStats.GetStatInt("itemDrops");
            itemGives = SteamUserStats.GetStatInt("itemGives");
            slaps = SteamUserStats.GetStatInt("slaps");
        }
        else
        {
            itemDrops = PlayerPrefs.GetInt("s_Drops", 0);
            itemGives = PlayerPrefs.GetInt("s_Gives", 0);
            slaps = PlayerPrefs.GetInt("s_Slaps", 0);
        }
            

        Debug.Log("[StatManager] Player stats loaded");
    }

    public void SavePlayerStats()
    {
        PlayerPrefs.SetInt("s_Drops", itemDrops);
        PlayerPrefs.SetInt("s_Gives", itemGives);
        PlayerPrefs.SetInt("s_Slaps", slaps);
        PlayerPrefs.Save();

        if (SteamClient.IsValid)
        {
            SteamUserStats.StoreStats();
        }
            

        Debug.Log("[StatManager] Player stats saved");
    }

    public void incrementStatDrop()
    {
        itemDrops++;
        
        if (SteamClient.IsValid)
        {
            SteamUserStats.SetStat("itemDrops", itemDrops);
        }
    }

    public void incrementStatGive()
    {
        itemGives++;

        if (SteamClient.IsValid)
        {
            SteamUserStats.SetStat("itemGives", itemGives);
        }
    }

    public void incrementStatSlap()
    {
        slaps++;

        if (SteamClient.IsValid)
        {
            SteamUserStats.SetStat("slaps", slaps);
        }
    }

    public void ClearPlayerStats()
    {
        itemDrops = 0;
        itemGives = 0;
        slaps = 0;

        if (SteamClient.IsValid)
        {
            SteamUserStats.ResetAll(false);
        }
            

        SavePlayerStats();
    }

    private void OnApplicationQuit()
    {
#if !UNITY_EDITOR
        SavePlayerStats();
#endif
    }
}

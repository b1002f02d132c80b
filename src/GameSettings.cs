using System;
using UnityEngine;

/// <summary>
/// Persistent settings kept in PlayerPrefs. Difficulty, flipped (Aus) mode and dark mode are also
/// read straight from PlayerPrefs elsewhere, so their keys and defaults must stay as they are.
/// </summary>
public class GameSettings : MonoBehaviour
{
    public static GameSettings instance;

    public enum ChannelType { Master, Music, SFX };

    // Raised after the menu has stored a new "Language" value.
    public static event Action<GameSettings> LanguageChangedEvent;

    void Awake()
    {
        if (instance == null)
        {
            instance = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }
    }

    public int GetDifficulty()
    {
        return PlayerPrefs.GetInt("Difficulty", 1);
    }

    public void SetDifficulty(int difficulty)
    {
        PlayerPrefs.SetInt("Difficulty", difficulty);
        PlayerPrefs.Save();
    }

    public float GetVolume(ChannelType channel)
    {
        return PlayerPrefs.GetFloat(channel + "Volume", 1f);
    }

    public void SetVolume(float volume, ChannelType channel)
    {
        PlayerPrefs.SetFloat(channel + "Volume", volume);
        PlayerPrefs.Save();
    }

    public bool GetEnableVFX()
    {
        return PlayerPrefs.GetInt("EnableVFX", 1) == 1;
    }

    public void SetEnableVFX(int enable)
    {
        PlayerPrefs.SetInt("EnableVFX", enable);
        PlayerPrefs.Save();
    }

    public bool GetHoldToHold()
    {
        return PlayerPrefs.GetInt("HoldToHold", 0) == 1;
    }

    public void SetHoldToHold(int enable)
    {
        PlayerPrefs.SetInt("HoldToHold", enable);
        PlayerPrefs.Save();
    }

    public bool GetAusMode()
    {
        return PlayerPrefs.GetInt("EnableAusMode", 0) == 1;
    }

    public void SetAusMode(int enable)
    {
        PlayerPrefs.SetInt("EnableAusMode", enable);
        PlayerPrefs.Save();
    }

    public bool GetDarkMode()
    {
        return PlayerPrefs.GetInt("EnableDarkMode", 0) == 1;
    }

    public void SetDarkMode(int enable)
    {
        PlayerPrefs.SetInt("EnableDarkMode", enable);
        PlayerPrefs.Save();
    }

    public void SetLanguage()
    {
        PlayerPrefs.Save();
        Debug.Log("[GameSettings] Language set: " + PlayerPrefs.GetInt("Language"));
        LanguageChangedEvent?.Invoke(this);
    }

    /// <summary>
    /// Clears every saved value, settings and progress alike; the menu reloads the title after.
    /// </summary>
    public void ResetSettings()
    {
        PlayerPrefs.DeleteAll();
        PlayerPrefs.Save();
        Debug.Log("[GameSettings] All saved data cleared.");
    }
}

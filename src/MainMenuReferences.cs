/*
 * Serializable group of the main menu's option controls, covering resolution, volume, difficulty
 * and toggles, so that one inspector field can hold them all.
 */
using TMPro;
using UnityEngine;

[System.Serializable]
public class MainMenuReferences
{
    // RESOLUTION REFERENCES
    public ItemStateSwitch resSmall;
    public ItemStateSwitch resMedium;
    public ItemStateSwitch resLarge;
    // AUDIO REFERENCES
    public AudioVolume volMasterSlider;
    public AudioVolume volMusicSlider;
    public AudioVolume volSFXSlider;
    // DIFFICULTY REFERENCES
    public Difficulty difficultySlider;
    // MISC OPTIONS
    public VFXToggle vfxToggleSlider;
    public HoldToggle holdToggleSlider;
    public DarkModeToggle darkModeToggleSlider;
    public AusModeToggle ausModeToggleSlider;
}

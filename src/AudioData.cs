/*
 * Asset that groups the game's audio clips into arrays of serializable entries. The scripts shown
 * fetch clips by array position, such as sfx[n].sound[0], and not by the name or ref number
 * fields.
 */
using UnityEngine;

/// <summary>
/// CreateAssetMenu adds an "Audio Data" entry to the editor's Create menu so the asset can be made
/// in the project.
/// </summary>
[CreateAssetMenu(fileName = "Audio Data", menuName = "Audio Data", order = 0)]
public class AudioData : ScriptableObject
{
    public GameMusic[] gameMusic;
    public GameMusic[] remixMusic;
    public MenuMusic[] menuMusic;
    public CutsceneMusic[] cutsceneMusic;
    public SFX[] sfx;
    public Dialogue[] dialogue;

    /// <summary>
    /// Speaker tag stored on each Dialogue entry.
    /// </summary>
    public enum Character
    {
        Narrator,
        Char1,
        Char2
    }

    [System.Serializable]
    public class GameMusic
    {
        public string musicName;
        public int musicRefNum;
        public AudioClip music;
        /// <summary>
        /// TextArea gives the inspector a text box of 3 to 10 lines for notes. It has no effect at
        /// runtime.
        /// </summary>
        [TextArea(3, 10)]
        public string desc;
    }
    [System.Serializable]
    public class RemixMusic
    {
        public string musicName;
        public int musicRefNum;
        public AudioClip music;
        [TextArea(3, 10)]
        public string desc;
    }

    [System.Serializable]
    public class MenuMusic
    {
        public string musicName;
        public int musicRefNum;
        public AudioClip music;
        [TextArea(3, 10)]
        public string desc;
    }

    [System.Serializable]
    public class CutsceneMusic
    {
        public string musicName;
        public int musicRefNum;
        public AudioClip music;
        [TextArea(3, 10)]
        public string desc;
    }

    [System.Serializable]
    public class SFX
    {
        public string sfxName;
        public int sfxRefNum;
        /// <summary>
        /// Each effect can hold several clips. Callers either take one by index or pass the whole
        /// array to PlayRandSFX.
        /// </summary>
        public AudioClip[] sound;
        [TextArea(3, 10)]
        public string desc;
    }

    [System.Serializable]
    public class Dialogue
    {
        public string dialogueName;
        public int dialogueRefNum;
        public Character character;
        public AudioClip dialogue;
        [TextArea(3, 10)]
        public string subtitles;
        [TextArea(3, 10)]
        public string desc;
    }
}

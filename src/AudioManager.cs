/*
 * Keeps one AudioManager alive across scene loads and sets listener, music and sound volumes from
 * saved settings. Music plays on one source, one-shot sounds on another. A coroutine sweeps a
 * high-pass filter's cutoff upwards. GameSettings.instance must exist before Start runs.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Persistent music and sound player. Clips come from AD, indexed as the callers expect.
/// </summary>
public class AudioManager : MonoBehaviour
{
    /// <summary>
    /// Set by the first copy to wake; any later copy destroys itself in Awake.
    /// </summary>
    public static AudioManager instance;

    public AudioData AD;
    public AudioSource music;
    public AudioSource sfx;
    public AudioLowPassFilter lowPassFilter;
    public AudioHighPassFilter highPassFilter;

    [Space(20)]
    public float highPassStart = 10f;
    public float highPassEnd = 5000f;
    public float highPassDuration = 3f;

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

    void Start()
    {
        // Each volume is 1 when nothing has been saved for that channel.
        AudioListener.volume = GameSettings.instance.GetVolume(GameSettings.ChannelType.Master);
        music.volume = GameSettings.instance.GetVolume(GameSettings.ChannelType.Music);
        sfx.volume = GameSettings.instance.GetVolume(GameSettings.ChannelType.SFX);
    }

    public void PlayMusic(AudioClip clip)
    {
        music.clip = clip;
        music.Play();
    }

    public void StopMusic()
    {
        music.Stop();
    }

    public void PlaySFX(AudioClip clip)
    {
        sfx.PlayOneShot(clip);
    }

    public void PlayRandSFX(AudioClip[] clips)
    {
        // The integer Random.Range excludes its maximum, so three clips give index 0, 1 or 2; an
        // empty array throws.
        PlaySFX(clips[Random.Range(0, clips.Length)]);
    }

    public void StartHighPassLerp()
    {
        StartCoroutine(HighPassLerp());
    }

    /// <summary>
    /// With the defaults the cutoff runs from 10 to 5000 Hz over 3 s, about 2505 Hz at 1.5 s. Lerp
    /// clamps, so the last frame lands on highPassEnd. The filter stays enabled afterwards.
    /// </summary>
    IEnumerator HighPassLerp()
    {
        highPassFilter.enabled = true;
        float elapsed = 0f;
        while (elapsed < highPassDuration)
        {
            elapsed += Time.deltaTime;
            highPassFilter.cutoffFrequency = Mathf.Lerp(highPassStart, highPassEnd, elapsed / highPassDuration);
            yield return null;
        }
    }
}

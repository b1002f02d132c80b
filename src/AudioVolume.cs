/*
 * Turns a draggable slider's height into a 0 to 1 volume for the master, music or SFX channel.
 * While grabbed, Update maps the position between minHeight and maxHeight to a volume and applies
 * it to the matching output. It also stores the volume in GameSettings. A tick sound plays
 * whenever the rounded tenths value leaves the band held in upDown. Start does the reverse: it
 * places the slider at the current volume and seeds that band.
 */
using UnityEngine;

public class AudioVolume : MonoBehaviour
{
    public enum ChannelType { Master, Music, SFX };
    public ChannelType channel;

    public float maxHeight;
    public float minHeight;

    public Collider2D upperBound;
    public Collider2D lowerBound;

    [HideInInspector] public float height;
    [HideInInspector] public float vol;
    /// <summary>
    /// Holds [lower, upper] tick thresholds in tenths of volume, so it needs at least two elements.
    /// </summary>
    [HideInInspector] public int[] upDown;

    [HideInInspector] public bool grabbed;

    void Start()
    {
        SetSliderToVolume();
    }

    private void Update()
    {
        if (grabbed)
        {
            VolumeSet();
        }
    }

    public void Grabbed(bool isGrabbed)
    {
        grabbed = isGrabbed;
        upperBound.enabled = isGrabbed;
        lowerBound.enabled = isGrabbed;
    }

    public void VolumeSet()
    {
        height = transform.position.y;
        // The result is not clamped, so a slider outside its range gives values below 0 or above
        // 1. With min 0, max 4 and height 2.4, vol is 0.6, which is 6 tenths.
        vol = (height - minHeight) / (maxHeight - minHeight);
        // The band sits one tenth either side of the last tick, so a tick needs a two-tenth move.
        // From 6 the band is 5..7, a tick fires at 4 or 8, and then the band recentres on the new
        // value.
        if (Mathf.Round(vol * 10.0f) < upDown[0])
        {
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[6].sound[0]);

            upDown[0] = (int)Mathf.Round(vol * 10.0f) - 1;
            upDown[1] = (int)Mathf.Round(vol * 10.0f) + 1;
        }
        if (Mathf.Round(vol * 10.0f) > upDown[1])
        {
            AudioManager.instance.PlaySFX(AudioManager.instance.AD.sfx[6].sound[0]);

            upDown[0] = (int)Mathf.Round(vol * 10.0f) - 1;
            upDown[1] = (int)Mathf.Round(vol * 10.0f) + 1;
        }

        switch (channel)
        {
            case ChannelType.Master:
                AudioListener.volume = vol;
                GameSettings.instance.SetVolume(vol, GameSettings.ChannelType.Master);
                break;

            case ChannelType.Music:
                AudioManager.instance.music.volume = vol;
                GameSettings.instance.SetVolume(vol, GameSettings.ChannelType.Music);
                break;

            case ChannelType.SFX:
                AudioManager.instance.sfx.volume = vol;
                GameSettings.instance.SetVolume(vol, GameSettings.ChannelType.SFX);
                break;

            default:
                break;
        }
    }

    public void SetSliderToVolume()
    {
        float height = 0;
        switch (channel)
        {
            case ChannelType.Master:
                height = (AudioListener.volume * (maxHeight - minHeight)) + minHeight;
                break;

            case ChannelType.Music:
                height = (AudioManager.instance.music.volume * (maxHeight - minHeight)) + minHeight;
                break;

            case ChannelType.SFX:
                height = (AudioManager.instance.sfx.volume * (maxHeight - minHeight)) + minHeight;
                break;
        }
        transform.position = new Vector2(transform.position.x, height);

        // The bounds centre on the volume the slider was just set to.
        vol = (height - minHeight) / (maxHeight - minHeight);
        upDown[0] = (int)Mathf.Round(vol * 10.0f) - 1;
        upDown[1] = (int)Mathf.Round(vol * 10.0f) + 1;
    }
}

// Stand-in for the Unity engine: AudioSource, AudioListener and the low / high pass filters keep their
// settings and whether they are playing; no sound is made. Leaves out clip time, 3D sound, mixers.
namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        private float vol = 1f;
        private bool playing;

        public AudioClip clip { get; set; }

        public float volume
        {
            get { return vol; }
            set { vol = Mathf.Clamp01(value); }
        }

        // True after Play until Stop or Pause (the stand-in's clips never end).
        public bool isPlaying => playing;

        public void Play()
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
        }

        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
        }

        public void Pause()
        {
            playing = false;
        }

        public void Stop()
        {
            playing = false;
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume { get; set; } = 1f;
    }

    public sealed class AudioLowPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }

    public sealed class AudioHighPassFilter : Behaviour
    {
        public float cutoffFrequency { get; set; } = 5000f;
    }
}

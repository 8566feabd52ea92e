// Stands in for Unity engine audio (AudioClip, AudioSource, UnityEngine.Audio.AudioMixer): nothing is heard;
// a source plays for its clip's length, or until stopped when looping.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        public float length { get; set; }
    }

    public class AudioSource : Behaviour
    {
        private bool playing;
        private float startedAt;

        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1f;
        public float pitch { get; set; } = 1f;
        public bool loop { get; set; }

        public bool isPlaying
        {
            get
            {
                if (!playing) return false;
                if (clip == null) return playing = false;
                if (!loop && Time.time - startedAt >= clip.length / Mathf.Max(Mathf.Abs(pitch), 0.01f)) playing = false;
                return playing;
            }
        }

        public void Play()
        {
            playing = clip != null;
            startedAt = Time.time;
        }

        public void Stop() { playing = false; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object { }
}

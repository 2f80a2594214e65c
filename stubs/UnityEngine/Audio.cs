// Stand-in for Unity: AudioSource and AudioClip. Plain data holders and the behaviour the game's code relies on.
using System;

namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int channels { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0f; } }

        /// <summary>
        /// The stream argument is ignored and no sample data is kept, unlike Unity, where a
        /// streaming clip reads its data through a callback as it plays.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency };
        }
    }

    // Nothing is heard: a clip "plays" for its length in unscaled time, at the source's pitch.
    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float pitch = 1f;

        private float m_Volume = 1f;
        public float volume { get { return m_Volume; } set { m_Volume = Math.Clamp(value, 0f, 1f); } }

        private bool playing;
        private float startTime;     // unscaled time at which the clip position was 0
        private float pausedTime;
        private float oneShotEnd;

        private float Elapsed { get { return (Time.unscaledTime - startTime) * pitch; } }

        public bool isPlaying
        {
            get
            {
                bool clipPlaying = playing && clip != null && clip.length > 0 && Elapsed >= 0 && (loop || Elapsed < clip.length);
                return clipPlaying || Time.unscaledTime < oneShotEnd;
            }
        }

        public float time
        {
            get
            {
                if (clip == null || clip.length <= 0) return 0f;
                if (!playing) return pausedTime;
                float t = Math.Max(0f, Elapsed);
                return loop ? t % clip.length : Math.Min(t, clip.length);
            }
            set
            {
                float t = clip != null ? Math.Clamp(value, 0f, clip.length) : 0f;
                if (playing) startTime = Time.unscaledTime - t / pitch;
                else pausedTime = t;
            }
        }

        public void Play() { PlayDelayed(0f); }

        public void PlayDelayed(float delay)
        {
            if (!isActiveAndEnabled)
            {
                Debug.LogWarning("Can not play a disabled audio source");
                return;
            }
            playing = true;
            startTime = Time.unscaledTime + delay - pausedTime / pitch;
            pausedTime = 0f;
        }

        /// <summary>
        /// The volumeScale argument is ignored in this stub, unlike Unity, which scales the
        /// one-shot's loudness by it.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
        {
            if (clip != null && isActiveAndEnabled)
            {
                oneShotEnd = Math.Max(oneShotEnd, Time.unscaledTime + clip.length / pitch);
            }
        }

        public void Pause()
        {
            if (playing)
            {
                pausedTime = time;
                playing = false;
            }
        }

        public void Stop()
        {
            playing = false;
            pausedTime = 0f;
            oneShotEnd = 0f;
        }

        void OnDisable()
        {
            Stop();
        }
    }
}

// Stand-in for Unity's AudioClip and AudioSource: they keep their state and play nothing.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public int samples { get; private set; }
        public int frequency { get; private set; }
        public float length { get { return frequency > 0 ? (float)samples / frequency : 0.0f; } }

        /// <summary>
        /// Channels and stream are ignored, so the clip keeps only its name, sample count and rate.
        /// Unity's clip also keeps its channel count.
        /// </summary>
        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, samples = lengthSamples, frequency = frequency };
        }
    }

    public sealed class AudioSource : Behaviour
    {
        double m_StartedAt = -1;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1.0f;

        public float time
        {
            get
            {
                if (m_StartedAt < 0 || clip == null || clip.length <= 0)
                    return 0.0f;
                float t = (float)(Player.s_RealTime - m_StartedAt);
                return loop ? t % clip.length : Mathf.Min(t, clip.length);
            }
        }

        public void Play() { m_StartedAt = Player.s_RealTime; }
        public void Stop() { m_StartedAt = -1; }

        /// <summary>Makes a "One shot audio" object that plays the clip and is destroyed after its length.</summary>
        public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1.0f)
        {
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.volume = volume;
            source.Play();
            Object.Destroy(go, clip.length * (Time.timeScale < 0.01f ? 0.01f : Time.timeScale));
        }
    }
}

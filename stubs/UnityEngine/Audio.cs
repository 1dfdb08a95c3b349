// Stand-in for the Unity engine (UnityEngine): AudioSource and AudioClip; playing is recorded.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        /// Seconds; set by the host.
        public float length;
        public AudioClip() { }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool mute;
        public bool loop;
        public float volume = 1;
        public int timeSamples;
        bool m_Playing;
        double m_StartedAt;

        /// From Play until Stop, or until clip.length seconds of scaled time passed unless looping.
        public bool isPlaying
        {
            get { return m_Playing && clip != null && (loop || Engine.time - m_StartedAt < clip.length - 1e-5); }
        }

        /// Records `sound: <object name>` (with ` (muted)`); a disabled or inactive source does not play.
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            m_Playing = true;
            m_StartedAt = Engine.time;
            Engine.Record("sound: " + gameObject.name + (mute ? " (muted)" : ""));
        }

        public void Stop() { m_Playing = false; }
    }
}

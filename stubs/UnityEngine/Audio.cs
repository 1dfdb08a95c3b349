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
        public float volume = 1;
        public int timeSamples;

        /// Records `sound: <object name>` (with ` (muted)`); a disabled or inactive source does not play.
        public void Play()
        {
            if (!enabled || !gameObject.activeInHierarchy) return;
            Engine.Record("sound: " + gameObject.name + (mute ? " (muted)" : ""));
        }

        /// Nothing sounds here, so stopping has nothing to end.
        public void Stop() { }
    }
}

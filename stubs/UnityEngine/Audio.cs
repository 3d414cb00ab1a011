// Stand-in for Unity's audio: AudioClip, AudioSource, AudioListener (not the engine; just enough for the game's scripts to run)
namespace UnityEngine
{
    /// <summary>
    /// A silent clip: only a name.
    /// </summary>
    public sealed class AudioClip : Object
    {
        private AudioClip()
        {
        }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            AudioClip clip = new AudioClip();
            clip.name = name;
            return clip;
        }
    }

    /// <summary>
    /// Plays nothing: keeps the clip and whether it was told to play.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;

        private bool m_playing;

        public bool isPlaying { get { return m_playing; } }

        public void Play()
        {
            m_playing = clip != null;
        }

        public void Stop()
        {
            m_playing = false;
        }

        // As in Unity, isPlaying also reports a one-shot.
        public void PlayOneShot(AudioClip clip)
        {
            m_playing |= clip != null;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
        }
    }

    public sealed class AudioListener : Behaviour
    {
        public static float volume = 1f;
    }
}

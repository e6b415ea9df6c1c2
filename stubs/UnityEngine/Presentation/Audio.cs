// Stand-in for Unity's audio (AudioClip, AudioSource): nothing is heard; a clip that starts or stops prints one line.
namespace UnityEngine
{
    public class AudioClip : Object
    {
        // A blank clip has no samples; it lasts this long unless the host sets another length.
        public float length = 2f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;

        AudioClip m_Playing;
        float m_End;

        public bool isPlaying
        {
            get { return m_Playing != null && (loop || Time.time + 1e-4f < m_End); }
        }

        public void Play()
        {
            m_Playing = clip;
            if (clip == null)
                return;
            m_End = Time.time + clip.length;
            Host.Print("audio: play " + clip.name + " on " + gameObject.name + (loop ? " (loop)" : ""));
        }

        public void Stop()
        {
            if (isPlaying)
                Host.Print("audio: stop " + m_Playing.name + " on " + gameObject.name);
            m_Playing = null;
        }

        public static void PlayClipAtPoint(AudioClip clip, Vector3 position)
        {
            if (clip == null)
                return;
            GameObject go = new GameObject("One shot audio");
            go.transform.position = position;
            AudioSource source = go.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
            Object.Destroy(go, clip.length);
        }

        void OnEnable()
        {
            if (playOnAwake && clip != null)
                Play();
        }

        void OnDisable()
        {
            Stop();
        }
    }
}

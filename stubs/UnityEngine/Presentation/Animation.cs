// Stand-in for Unity's legacy Animation, AnimationClip and Animator: nothing moves; a clip that is played prints one line.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal const float BlankLength = 1f;
        public float length = BlankLength;
    }

    public class Animation : Behaviour
    {
        AnimationClip m_Clip;
        string m_Playing;
        float m_End;

        // The default clip; a blank one when the host set none.
        public AnimationClip clip
        {
            get { return m_Clip ?? (m_Clip = new AnimationClip { name = gameObject.name }); }
            set { m_Clip = value; }
        }

        public bool playAutomatically;

        // As in Unity, the default clip plays whenever the object is shown, where the host turned
        // playAutomatically on.
        void OnEnable()
        {
            if (playAutomatically)
                Play();
        }

        public bool isPlaying
        {
            get { return m_Playing != null && Time.time + 1e-4f < m_End; }
        }

        public bool IsPlaying(string name)
        {
            return isPlaying && m_Playing == name;
        }

        public bool Play()
        {
            return Play(clip.name);
        }

        // Any name plays: a state other than the default clip lasts a blank clip's length.
        public bool Play(string animation)
        {
            m_Playing = animation;
            m_End = Time.time + (animation == clip.name ? clip.length : AnimationClip.BlankLength);
            Host.Print("anim " + gameObject.name + ": " + animation);
            return true;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }
}

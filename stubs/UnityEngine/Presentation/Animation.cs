// Stand-in for Unity's legacy Animation, AnimationClip, AnimationState and Animator: nothing moves; a clip that is played prints one line and counts as playing for its length.
namespace UnityEngine
{
    public class AnimationClip : Object
    {
        internal const float BlankLength = 1f;
        public float length = BlankLength;
    }

    public class AnimationState
    {
        public float length;
    }

    public class Animation : Behaviour
    {
        AnimationClip m_Clip;
        string m_Playing;
        float m_PlayingUntil;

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

        public bool Play()
        {
            return Play(clip.name);
        }

        // Any name plays, until its length has passed or another clip plays.
        public bool Play(string animation)
        {
            Host.Print("anim " + gameObject.name + ": " + animation);
            m_Playing = animation;
            m_PlayingUntil = Time.time + this[animation].length;
            return true;
        }

        public bool IsPlaying(string name)
        {
            return name == m_Playing && Time.time < m_PlayingUntil;
        }

        // Any name has a state: the default clip's length under its name, else a blank clip's.
        public AnimationState this[string name]
        {
            get { return new AnimationState { length = name == clip.name ? clip.length : AnimationClip.BlankLength }; }
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }
}

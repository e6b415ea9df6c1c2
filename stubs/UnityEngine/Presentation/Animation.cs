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

        // Any name plays.
        public bool Play(string animation)
        {
            Host.Print("anim " + gameObject.name + ": " + animation);
            return true;
        }
    }

    public class Animator : Behaviour
    {
        public float speed = 1f;
    }
}

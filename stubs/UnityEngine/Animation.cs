// Stand-in for the Unity engine: Animator and Animation. Nothing plays: each keeps what is set on it.
namespace UnityEngine
{
    public class RuntimeAnimatorController : Object { }

    public struct AnimatorStateInfo { }

    public class Animator : Behaviour
    {
        // A stable number for a state's name (FNV-1a).
        public static int StringToHash(string name)
        {
            uint h = 2166136261;
            foreach (char c in name) h = (h ^ c) * 16777619;
            return (int)h;
        }

        public float speed { get; set; } = 1f;
        public RuntimeAnimatorController runtimeAnimatorController { get; set; }

        public void Play(string stateName, int layer, float normalizedTime) { }
        public void Play(int stateNameHash, int layer, float normalizedTime) { }
        public void CrossFade(int stateNameHash, float transitionDuration, int layer, float normalizedTime) { }
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo(); }
    }

    public enum WrapMode { Loop = 2 }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode { get; set; }
        public float length { get; set; }
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip { get; set; }

        public bool Play() { return clip != null; }
    }
}

// Stand-in for the Unity engine's Animation, AudioSource/AudioClip, ParticleSystem and Camera: they keep their state and play nothing.
namespace UnityEngine
{
    public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

    public class Animation : Behaviour
    {
        public bool Play() => true;
        public bool Play(string animation) => true;
        public bool Play(string animation, PlayMode mode) => true;
        public void Stop() { }
    }

    public class AudioClip : Object { }

    public class AudioSource : Behaviour
    {
        public float pitch = 1;
        public void PlayOneShot(AudioClip clip) { }
    }

    public class ParticleSystem : Component
    {
        public void Play() { }
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;
    }
}

// Stand-in for UnityEngine.ParticleSystem: whether it is playing; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [System.NonSerialized] private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        public void Play(bool withChildren = true)
        {
            _playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            _playing = false;
        }
    }
}

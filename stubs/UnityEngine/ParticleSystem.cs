// Stand-in for UnityEngine.ParticleSystem: whether it is playing, and how many particles it has emitted; nothing is drawn.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        [System.NonSerialized] private bool _playing;

        public bool isPlaying
        {
            get { return _playing; }
        }

        /// <summary>How many particles it has emitted.</summary>
        internal int EmittedCount { get; private set; }

        public void Play(bool withChildren = true)
        {
            _playing = true;
        }

        public void Stop(bool withChildren = true)
        {
            _playing = false;
        }

        public void Emit(int count)
        {
            EmittedCount += count;
        }

        public void Emit(EmitParams emitParams, int count)
        {
            EmittedCount += count;
        }

        /// <summary>What a particle emitted by hand starts with, in place of the system's settings.</summary>
        public struct EmitParams
        {
            public Vector3 position;
            public Vector3 velocity;
            public float rotation;
            public float startLifetime;
            public float startSize;
        }
    }
}

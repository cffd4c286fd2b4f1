// Stand-in for UnityEngine.Random (engine math): the members the game calls.
namespace UnityEngine
{
    public static class Random
    {
        private static System.Random Generator = new System.Random();

        /// <summary>Starts the sequence again from the seed, so that what follows repeats.</summary>
        public static void InitState(int seed)
        {
            Generator = new System.Random(seed);
        }

        // 0..1, both ends included.
        public static float value
        {
            get { return (float)(Generator.Next(0, 16777217) / 16777216.0); }
        }

        public static Vector3 insideUnitSphere
        {
            get
            {
                while (true)
                {
                    Vector3 p = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
        }

        // min included, max included.
        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        // min included, max excluded; if max < min the range runs downwards from min.
        public static int Range(int min, int max)
        {
            if (min == max)
            {
                return min;
            }
            return min < max ? Generator.Next(min, max) : min - Generator.Next(0, min - max);
        }
    }
}

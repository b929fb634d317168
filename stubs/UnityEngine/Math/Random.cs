// Stand-in for UnityEngine.Random (Unity engine): a seeded pseudo-random source with the real ranges
// (Range(int, int) excludes max, Range(float, float) and value include both ends).
using System;

namespace UnityEngine
{
    public static class Random
    {
        private const long k_Steps = 1L << 24;
        /// <summary>
        /// Numbers come from System.Random rather than Unity's own generator, so the sequences
        /// differ from what Unity would give.
        /// </summary>
        private static System.Random s_Source = new System.Random();

        // In [0, 1], both ends included.
        public static float value
        {
            get { return (float)(s_Source.NextInt64(0, k_Steps + 1) / (double)k_Steps); }
        }

        public static float Range(float min, float max)
        {
            return min + (max - min) * value;
        }

        public static int Range(int min, int max)
        {
            if (min < max)
            {
                return s_Source.Next(min, max);
            }
            if (min > max)
            {
                return s_Source.Next(max + 1, min + 1);
            }
            return min;
        }

        public static Vector2 insideUnitCircle
        {
            get
            {
                while (true)
                {
                    Vector2 p = new Vector2(Range(-1f, 1f), Range(-1f, 1f));
                    if (p.sqrMagnitude <= 1f)
                    {
                        return p;
                    }
                }
            }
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
    }
}

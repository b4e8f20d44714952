// Stand-in for Unity's UnityEngine.Random (System.Random, seeded from the RANDOM_SEED setting when given).
using System;

namespace UnityEngine
{
    public static partial class Random
    {
        static System.Random s_Rng;

        static System.Random Rng
        {
            get
            {
                if (s_Rng == null)
                {
                    string seed = Environment.GetEnvironmentVariable("RANDOM_SEED");
                    s_Rng = int.TryParse(seed, out int s) ? new System.Random(s) : new System.Random();
                }
                return s_Rng;
            }
        }

        public static int Range(int min, int max) => max <= min ? min : Rng.Next(min, max);
        /// <summary>
        /// Never returns max, unlike Unity, whose float Range includes it.
        /// </summary>
        public static float Range(float min, float max) => min + (max - min) * (float)Rng.NextDouble();
    }
}

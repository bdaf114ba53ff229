// Unity 替身 (stand-in): not the real engine.
namespace UnityEngine
{
    public static class Random
    {
        static System.Random s_Random = new System.Random();
        /// <summary>整数：不含 max；小数：含 max</summary>
        public static int Range(int min, int max) => max <= min ? min : s_Random.Next(min, max);
        public static float Range(float min, float max) => min + (float)s_Random.NextDouble() * (max - min);
    }
}

// Stand-in for Unity's UnityEngine.Random: a seedable xorshift128 generator whose state can be saved and restored.
namespace UnityEngine
{
    public static class Random
    {
        public struct State
        {
            internal uint s0, s1, s2, s3;
        }

        private static State s_state = Seeded(new System.Random().Next());

        public static State state { get => s_state; set => s_state = value; }

        public static void InitState(int seed) { s_state = Seeded(seed); }

        private static State Seeded(int seed)
        {
            State s;
            s.s0 = (uint)seed;
            s.s1 = s.s0 * 1812433253u + 1u;
            s.s2 = s.s1 * 1812433253u + 1u;
            s.s3 = s.s2 * 1812433253u + 1u;
            return s;
        }

        private static uint NextUInt()
        {
            uint t = s_state.s0 ^ (s_state.s0 << 11);
            s_state.s0 = s_state.s1; s_state.s1 = s_state.s2; s_state.s2 = s_state.s3;
            s_state.s3 = s_state.s3 ^ (s_state.s3 >> 19) ^ t ^ (t >> 8);
            return s_state.s3;
        }

        // In [0, 1], both ends included.
        public static float value => (NextUInt() & 0x7FFFFFu) / (float)0x7FFFFF;

        // Float range: both ends included.
        public static float Range(float min, float max) => min + (max - min) * value;

        // Int range: max excluded (min when min == max; reversed bounds give (max, min]).
        public static int Range(int min, int max)
        {
            if (min == max) return min;
            if (min < max) return min + (int)(NextUInt() % (uint)((long)max - min));
            return min - (int)(NextUInt() % (uint)((long)min - max));
        }
    }
}

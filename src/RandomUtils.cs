public static class RandomUtils
{
    // A value in [0,1] that is always the same for the same seed (FNV-1a hash of the text).
    public static float getFloat(string _sSeed)
    {
        uint uHash = 2166136261;
        for (int i = 0; i < _sSeed.Length; i++)
        {
            uHash ^= _sSeed[i];
            uHash *= 16777619;
        }
        return (uHash & 0xFFFFFF) / (float)0xFFFFFF;
    }
}

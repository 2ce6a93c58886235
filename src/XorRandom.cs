using System;

/// <summary>
/// Xorshift generator shared by the whole game; GenerateSeed seeds it once from the clock.
/// </summary>
public static class XorRandom
{
    private static uint state = 2463534242;

    public static void GenerateSeed()
    {
        state = (uint)DateTime.Now.Ticks | 1;
    }

    /// <summary>
    /// Returns min &lt;= n &lt; max.
    /// </summary>
    public static int GetInt(int min, int max)
    {
        state ^= state << 13;
        state ^= state >> 17;
        state ^= state << 5;
        return min + (int)(state % (uint)(max - min));
    }
}

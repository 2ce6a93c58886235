/*
 * Shuffles a list in place: from the end down, each item swaps with one at a random index at or
 * before it.
 */
using System.Collections.Generic;

public static class ListExtensions
{
    /// <summary>
    /// Fisher-Yates shuffle in place.
    /// </summary>
    public static void Shuffle<T>(this List<T> list)
    {
        for (int i = list.Count - 1; i > 0; i--)
        {
            int j = XorRandom.GetInt(0, i + 1);
            (list[i], list[j]) = (list[j], list[i]);
        }
    }
}

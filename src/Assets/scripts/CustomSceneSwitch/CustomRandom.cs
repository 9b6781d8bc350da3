/*
 * Small deterministic xorshift-style generator with static shared state. SetSeed restarts it so
 * that the same seed gives the same sequence.
 */
using UnityEngine;

public class CustomRandom {

    protected static int x = 123456789;
    protected static int y = 362436069;
    protected static int z = 521288629;
    protected static int w = 88675123;

    public static void SetSeed(int value)
    {
        x = 123456789;
        y = 362436069;
        z = 521288629;
        w = 88675123 + value;
    }

    public static int GetRandomNumber()
    {
        int t = x ^ (x << 11);
        x = y;
        y = z;
        z = w;
        return w = w ^ (w >> 19) ^ (t ^ (t >> 8));
    }

    public static int Range(int min, int max)
    {
        int d = max - min;
        // The raw value can be negative, and so can the remainder. For example, min 0, max 10 and
        // raw -23 give -3, which is shifted up by 10 to 7.
        int v = min + GetRandomNumber() % (max - min);
        if (v < min) v += d;
        if (v >= max) v -= d;
        return v;
    }
}

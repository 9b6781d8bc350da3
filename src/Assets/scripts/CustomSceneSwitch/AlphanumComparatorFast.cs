using System;
using System.Collections;

/// <summary>
/// Orders Sprites by name and compares digit runs numerically, so "f2" sorts before "f10". Both
/// arguments must be Sprites or the cast throws.
/// </summary>
public class AlphanumComparatorFast : IComparer
{
    public AlphanumComparatorFast()
    {
    }
    public int Compare(object x, object y)
    {

        UnityEngine.Sprite s1 = (UnityEngine.Sprite)x;
        UnityEngine.Sprite s2 = (UnityEngine.Sprite)y;


        string s1name = s1.name;
        // A null name makes the pair compare as equal.
        if (s1name == null) return 0;
        string s2name = s2.name;
        if (s2name == null) return 0;

        int len1 = s1name.Length;
        int len2 = s2name.Length;
        int marker1 = 0;
        int marker2 = 0;

        // Walk through two the strings with two markers.
        while (marker1 < len1 && marker2 < len2)
        {
            char ch1 = s1name[marker1];
            char ch2 = s2name[marker2];

            // Some buffers we can build up characters in for each chunk.
            char[] space1 = new char[len1];
            int loc1 = 0;
            char[] space2 = new char[len2];
            int loc2 = 0;

            // Walk through all following characters that are digits or
            // characters in BOTH strings starting at the appropriate marker.
            // Collect char arrays.
            do
            {
                space1[loc1++] = ch1;
                marker1++;

                if (marker1 < len1)
                {
                    ch1 = s1name[marker1];
                }
                else
                {
                    break;
                }
            } while (char.IsDigit(ch1) == char.IsDigit(space1[0]));

            do
            {
                space2[loc2++] = ch2;
                marker2++;

                if (marker2 < len2)
                {
                    ch2 = s2name[marker2];
                }
                else
                {
                    break;
                }
            } while (char.IsDigit(ch2) == char.IsDigit(space2[0]));

            // If we have collected numbers, compare them numerically.
            // Otherwise, if we have strings, compare them alphabetically.
            string str1 = new string(space1);
            string str2 = new string(space2);

            int result;

            if (char.IsDigit(space1[0]) && char.IsDigit(space2[0]))
            {
                // Throws OverflowException when a digit run exceeds the int range.
                int thisNumericChunk = int.Parse(str1);
                int thatNumericChunk = int.Parse(str2);
                result = thisNumericChunk.CompareTo(thatNumericChunk);
            }
            else
            {
                result = str1.CompareTo(str2);
            }

            if (result != 0)
                return result;
        }
        // If every chunk matched, the shorter name sorts first.
        return len1 - len2;
    }
}

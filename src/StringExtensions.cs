/*
 * Splits a string into chunks of partLength characters, with the last chunk holding the remainder:
 * "abcde" with 2 yields "ab", "cd", "e".
 */
using System;
using System.Collections.Generic;

namespace X2CharacterCreator
{
    internal static class StringExtensions
    {
        public static IEnumerable<string> SplitInParts(this string s, int partLength)
        {
            // This is an iterator, so these checks throw only when enumeration starts, not at the
            // call.
            if (s == null)
                throw new ArgumentNullException("s");

            if (partLength <= 0)
                throw new ArgumentException("Part length has to be positive.", "partLength");

            for (var i = 0; i < s.Length; i += partLength)
                yield return s.Substring(i, Math.Min(partLength, s.Length - i));
        }
    }
}

using System;
using System.Collections.Generic;

namespace X2CharacterCreator
{
    /// <summary>
    /// Various utilities and helper functions in one static class.
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// Peek the last member of the list.
        /// </summary>
        /// <param name="list">The list to peek.</param>
        /// <typeparam name="T">The list type.</typeparam>
        /// <returns>The last element in the list.</returns>
        public static T Peek<T>(this List<T> list)
        {
            if (list.Count == 0)
                throw new InvalidOperationException("The Stack is empty.");

            return list[list.Count - 1];
        }

        /// <summary>
        /// Pop the list.
        /// </summary>
        /// <param name="list">The list to peek.</param>
        /// <typeparam name="T">The list type.</typeparam>
        /// <returns>The last element in the list.</returns>
        public static T Pop<T>(this List<T> list)
        {
            var val = Peek(list);
            // The end of the list acts as the stack top, so removal shifts nothing.
            list.RemoveAt(list.Count - 1);
            return val;
        }

        /// <summary>
        /// Normalize the specified x within a min and max scale.
        /// </summary>
        /// <param name="x">The number to normalize.</param>
        /// <param name="min">The minimum number.</param>
        /// <param name="max">The maximum number.</param>
        public static float Normalize(this float x, float min, float max)
        {
            // Equal bounds would divide by zero, so 1 is returned instead. OddmentTable relies on
            // this when all weights total 0.
            if (min == max)
                return 1;

            // Example: 5 in 0 to 20 gives 0.25. Values outside the range are not clamped.
            return (x - min) / (max - min);
        }
    }
}

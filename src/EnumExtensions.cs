/*
 * Enum helpers: GetValuesList lists a type's values in the order Enum.GetValues gives them, Next
 * steps cyclically through that list, and ParseEnum reads a value name, ignoring case by default.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace X2CharacterCreator
{
    public static class EnumExtensions
    {
        public static T Next<T>(this T src, int direction = 1)
        {
            if (direction == 0)
                return src;

            var values = GetValuesList<T>();
            // With three values, stepping +1 from the last gives 3, which equals Count, so the
            // first value returns; stepping -1 from the first gives -1, so the last value returns.
            var current = values.IndexOf(src) + direction;
            if (current < 0)
                return values.Last();
            return values.Count == current ? values[0] : values[current];
        }

        public static List<T> GetValuesList<T>()
        {
            var values = Enum.GetValues(typeof (T));
            var list = new List<T>(values.Length);

            foreach (var value in values)
                list.Add((T) value);

            return list;
        }

        public static T ParseEnum<T>(this string value, bool ignoreCase = true)
        {
            return (T) Enum.Parse(typeof (T), value, ignoreCase);
        }
    }

}

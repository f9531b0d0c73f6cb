/*
 * Returns the enum value declared after e, in ascending numeric order, and returns e itself when
 * it is already the last value.
 */
using System;
using System.Linq;

namespace ZenveRel.Utils
{
    public static class EnumUtil
    {
        public static T GetNextEnum<T>(this T e) where T : struct
        {
            var list = Enum.GetValues(e.GetType()).Cast<T>();
            return list.Last().Equals(e) ? e : list.SkipWhile(l => !e.Equals(l)).Skip(1).First();
        }
    }
}

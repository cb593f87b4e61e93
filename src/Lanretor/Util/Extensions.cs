/*
 * Shuffles a list in place with a backward Fisher–Yates pass, taking each swap index from the
 * calling thread's random generator.
 */
using System.Collections.Generic;

namespace Lanretor.Util
{
    public static class Extensions
    {
        public static void Shuffle<T>(this IList<T> list)
        {
            int count = list.Count;
            while (count > 1)
            {
                count--;
                // k can equal count, so an element may stay where it is.
                int k = ThreadSafeRandom.ThisThreadsRandom.Next(count + 1);
                T value = list[k];
                list[k] = list[count];
                list[count] = value;
            }
        }
    }
}
